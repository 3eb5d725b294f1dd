/*
 * Stores and reads named license values as files in .NET isolated storage, with plain files under
 * shared data folders as a fallback. WriteData and ClearData choose one or both stores from flag
 * bits in EStoreKeysOptions. ReadData tries a preferred store, then the other store, then stores
 * belonging to other assembly versions, and finally folder files; it copies any value found that
 * way back into isolated storage. Each value lives in its own file named after the key, so writing
 * deletes any file of that name and then creates it fresh. Most failures are logged through
 * QlmLicense.LogEvent and become empty strings or false results instead of exceptions.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Xml;

namespace QlmLicenseLib
{
	/// <summary>
	/// Has only static members and keeps no state between calls; every method opens the stores it
	/// needs each time it runs.
	/// </summary>
	public class IsStore
	{
		private const string IS_STORE_TEXT = "IsStore";
		/// <summary>
		/// The WriteUserLevelKey and WriteMachineLevelKey bits are tested independently, so setting
		/// both writes the value twice. Each out result starts true and turns false only when its
		/// own write throws, so a level that was not requested reports true. For example, if the
		/// user write fails and the machine write succeeds, userLevelResult is false,
		/// machineLevelResult is true, and the method returns true.
		/// </summary>
		public static bool WriteData(string name, string data, EStoreKeysOptions storeKeyOption, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
		{
			userLevelResult = true;
			machineLevelResult = true;
			errorMessage = string.Empty;
			IsolatedStorageFile fileInformation = null;

			if ((storeKeyOption & EStoreKeysOptions.WriteUserLevelKey) == EStoreKeysOptions.WriteUserLevelKey)
			{
				try
				{
					fileInformation = GetUserLevelIsolatedStorage();
					WriteDataInStore(name, data, fileInformation);
				}
				catch (Exception ex)
				{
					// The message is appended rather than assigned, so a machine-level failure
					// below keeps this text; the two messages are joined with no separator.
					errorMessage += string.Format("Unable to write user level key, due to {0}", ex.Message);
					userLevelResult = false;
					QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_WRITE_USER_KEY_ERROR, "LogLicenseKeys", errorMessage);
				}
			}

			if ((storeKeyOption & EStoreKeysOptions.WriteMachineLevelKey) == EStoreKeysOptions.WriteMachineLevelKey)
			{
				try
				{
					fileInformation = GetMachineLevelIsolatedStorage();
					WriteDataInStore(name, data, fileInformation);
				}
				catch (Exception ex)
				{
					errorMessage += string.Format("Unable to write machine level key, due to {0}", ex.Message);
					machineLevelResult = false;
					QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_WRITE_MACHINE_KEY_ERROR, "LogLicenseKeys", errorMessage);
				}
			}
			// This is a non-short-circuit OR of the two results. It is false only when every
			// requested write failed, and it is true when no write flag is set.
			return userLevelResult | machineLevelResult;
		}

		/// <summary>
		/// Replaces the file named name in isoStore with data. A null store is logged and thrown as
		/// a plain Exception, which WriteData catches separately for each level.
		/// </summary>
		private static void WriteDataInStore(string name, string data, IsolatedStorageFile isoStore)
		{
			if (isoStore == null)
			{
				var strErr = string.Format("Failed to write Key/Value pair ({0},{1}) " + "due to invalid IsolatedStorageFile object", name, data);
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_INVALID_STORE, "LogLicenseKeys", strErr);
				throw new Exception(strErr);
			}

			string logMessage = string.Format("Write Key/Value pair ({0},{1}) to the store ({2})", name, data, isoStore.Scope.ToString());
			// GetFileNames treats name as a search pattern, so the loop below compares each hit
			// against name, ignoring case, before deleting it. The delete must happen before the
			// create because FileMode.CreateNew throws when the file already exists.
			var foundFiles = isoStore.GetFileNames(name);
			QlmLicense.LogEvent(QlmLicense.EVENT_DETAILED_INFORMATION, QlmLicense.EVENT_ID_WRITE_LICENSE_SUCCESS, "LogLicenseKeys", logMessage);
			for (var i = 0; i < foundFiles.Length; i++)
			{
				var fileName = foundFiles[i];
				try
				{
					if (string.Compare(fileName, name, true) == 0)
					{
						isoStore.DeleteFile(name);
					}
				}
				catch (Exception ex)
				{
					var errorMessage = string.Format("Write Key/Value pair ({0},{1}) to the store failed", fileName, ex.Message);
					QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_FAILED_DELETE_FILE, "LogLicenseKeys", errorMessage);
				}
			}

			try
			{
				// If the earlier delete failed, CreateNew throws here; the exception is logged and
				// rethrown to the caller. The using block disposes the writer, which closes the
				// underlying isolated storage stream.
				using (var writer = new StreamWriter(new IsolatedStorageFileStream(name, FileMode.CreateNew, isoStore)))
				{
					writer.Write(data);

					string storeMessage = string.Format("Write Key/Value pair ({0},{1}) to the store ({2}) succeeded", name, data, isoStore.Scope.ToString());
					QlmLicense.LogEvent(QlmLicense.EVENT_DETAILED_INFORMATION, QlmLicense.EVENT_ID_WRITE_LICENSE_SUCCESS, "LogLicenseKeys", storeMessage);
				};
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_WRITE_LICENSE_ERROR, "LogLicenseKeys", ex.Message);
				throw;
			}
		}

		/// <summary>
		/// Tries the store from GetUserLevelIsolatedStorage first and allows the other-version and
		/// folder-file fallback.
		/// </summary>
		public static string ReadData(string name)
		{
			return ReadData(name, false, true);
		}

		/// <summary>
		/// Returns the first non-empty value, searching in this order: the favored store, the other
		/// store, any other-version store accepted by IsQlmStore, then files in the shared folders.
		/// A null or empty name returns an empty string at once. Any exception outside the inner
		/// fallback is logged, and the method returns whatever value it has found so far.
		/// </summary>
		public static string ReadData(string name, bool favorMachineLevelLicenseKey, bool readPreviousVersionKeys)
		{
			string resultValue = string.Empty;

			try
			{
				if (string.IsNullOrEmpty(name))
				{
					QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_READ_LICENSE_INVALID, "LogLicenseKeys", "Can not read invalid ");
					return string.Empty;
				}

				IsolatedStorageFile isoStoreFile = null;

				// The flag only decides which helper is tried first.
				// GetMachineLevelIsolatedStorage opens a User|Assembly store, and
				// GetUserLevelIsolatedStorage opens a Machine|Assembly store.
				if (favorMachineLevelLicenseKey)
				{

					isoStoreFile = GetMachineLevelIsolatedStorage();
				}
				else
				{
					isoStoreFile = GetUserLevelIsolatedStorage();
				}


				resultValue = ReadDataFromStore(isoStoreFile, name);
				if (string.IsNullOrEmpty(resultValue))
				{
					// The second store has its own try block, so a failure here is logged and the
					// other-version search below still runs.
					try
					{
						if (favorMachineLevelLicenseKey)
						{

							isoStoreFile = GetUserLevelIsolatedStorage();
						}
						else
						{
							isoStoreFile = GetMachineLevelIsolatedStorage();
						}
						resultValue = ReadDataFromStore(isoStoreFile, name);
					}

					catch (Exception ex)
					{
						QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_FAILED_READ_LICENSE, "LogLicenseKeys", ex.Message);
					}
				}

				// The other-version search runs only when both current stores came up empty and
				// readPreviousVersionKeys is set.
				if (string.IsNullOrEmpty(resultValue) && readPreviousVersionKeys)
				{
					var assemblies = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine | IsolatedStorageScope.Assembly);
					while (assemblies.MoveNext())
					{
						// IsQlmStore returns null for stores it does not accept, and those stores
						// are skipped. The loop stops at the first accepted store that holds a
						// non-empty value.
						isoStoreFile = IsQlmStore((IsolatedStorageFile)assemblies.Current);
						if (isoStoreFile != null)
						{
							resultValue = ReadDataFromStore(isoStoreFile, name);
							if (!string.IsNullOrEmpty(resultValue))
							{
								break;
							}
						}
					}

					if (string.IsNullOrEmpty(resultValue))
					{
						resultValue = GetLicenseKeyFromFile(name);
					}
					// The value is written into isoStoreFile, which is the store the loop assigned
					// last. If that store is null, WriteDataInStore throws; the outer catch logs
					// the exception, and resultValue is still returned.
					if (!string.IsNullOrEmpty(resultValue))
					{
						WriteDataInStore(name, resultValue, isoStoreFile);
					}
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_FAILED_READ_LICENSE, "LogLicenseKeys", ex.Message);
			}

			return resultValue;
		}

		/// <summary>
		/// Searches three folders in order and returns the first non-empty file content it finds.
		/// ExpandEnvironmentVariables leaves an unset variable as literal text. GetFiles then fails
		/// inside FindFileName, which logs the failure and yields an empty string, so the search
		/// moves on to the next folder.
		/// </summary>
		private static string GetLicenseKeyFromFile(string name)
		{
			var resultContent = string.Empty;

			try
			{
				var strPath = Environment.ExpandEnvironmentVariables(@"%ProgramData%");
				resultContent = ReadFromFile(name, strPath);

                if (!string.IsNullOrEmpty(resultContent))
                {
                    return resultContent;
                }

                strPath = Environment.ExpandEnvironmentVariables(@"%ProgramData%" + "\\" + QlmLicense.APP_SEARCH_DIR_KEY);
				resultContent = ReadFromFile(name, strPath);
				if (!string.IsNullOrEmpty(resultContent))
				{
					return resultContent;
				}

				strPath = Environment.ExpandEnvironmentVariables(@"%ALLUSERSPROFILE%");
				resultContent = ReadFromFile(name, strPath);
				if (!string.IsNullOrEmpty(resultContent))
				{
					return resultContent;
				}
			}

			catch (Exception ex)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_READ_LICENSE_FROM_PROGRAM_DATA, "LogLicenseKeys", ex.Message);
			}

			return resultContent;
		}

		/// <summary>
		/// Visits the same three folders as GetLicenseKeyFromFile and deletes at most one matching
		/// file in each. Delete errors are swallowed so that the remaining folders are still
		/// processed.
		/// </summary>
		private static void DeleteLicenseKeyFiles(string name)
		{
			string resultContent = string.Empty;

			try
			{
				var path = Environment.ExpandEnvironmentVariables(@"%ProgramData%");
				resultContent = FindFileName(name, path);
				if (!string.IsNullOrEmpty(resultContent))
				{
					try
					{
						File.Delete(resultContent);
					}
					catch
					{

					}
				}




				path = Environment.ExpandEnvironmentVariables(@"%ProgramData%" + "\\" + QlmLicense.APP_SEARCH_DIR_KEY);
				resultContent = FindFileName(name, path);
				if (!string.IsNullOrEmpty(resultContent))
				{
					try
					{
						File.Delete(resultContent);
					}
					catch
					{

					}
				}


				path = Environment.ExpandEnvironmentVariables(@"%ALLUSERSPROFILE%");
				resultContent = FindFileName(name, path);
				if (!string.IsNullOrEmpty(resultContent))
				{
					try
					{
						File.Delete(resultContent);
					}
					catch
					{

					}
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_READ_LICENSE_FROM_PROGRAM_DATA, "LogLicenseKeys", ex.Message);
			}
		}
		/// <summary>
		/// Returns the whole text of the file found under folder. It returns an empty string when
		/// no file matches or the read throws.
		/// </summary>
		private static string ReadFromFile(string name, string folder)
		{
			var result = string.Empty;
			try
			{
				var foundFileName = FindFileName(name, folder);
				if (!string.IsNullOrEmpty(foundFileName))
				{
					result = File.ReadAllText(foundFileName);
				}

			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_READ_LICENSE_FROM_PROGRAM_DATA, "LogLicenseKeys", ex.Message);
			}

			return result;
		}

		/// <summary>
		/// Searches folder and all its subfolders for a file whose name equals name, ignoring case.
		/// The loop does not break, so the last match in GetFiles order wins. For example, if
		/// GetFiles lists a\KEY.TXT and then b\key.txt for name key.txt, the result is b\key.txt. A
		/// missing or unreadable folder is logged, and the method returns an empty string.
		/// </summary>
		private static string FindFileName(string name, string folder)
		{
			var result = string.Empty;

			try
			{
				var foundFiles = Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories);
				if ((foundFiles != null) && (foundFiles.GetLength(0) > 0))
				{
					string fileName;
					for (var i = 0; i < foundFiles.Length; i++)
					{
						fileName = foundFiles[i];

						if (string.Compare(Path.GetFileName(fileName), name, true) == 0)
						{
							result = fileName;
						}
					}
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_FIND_FILE_ERROR, "LogLicenseKeys", ex.Message);
			}

			return result;
		}

		/// <summary>
		/// Opens the file only after GetFileNames(name) reports at least one hit. A null store, a
		/// missing file and any read error all give an empty string, each with its own log entry.
		/// </summary>
		public static string ReadDataFromStore(IsolatedStorageFile isoStore, string name)
		{
			string resultData = string.Empty;

			try
			{
				if (isoStore != null)
				{
					var files = isoStore.GetFileNames(name);
					if ((files != null) && (files.GetLength(0) > 0))
					{
						using (var reader = new StreamReader(new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, isoStore)))
						{
							resultData = reader.ReadToEnd();
						};

						QlmLicense.LogEvent(QlmLicense.EVENT_DETAILED_INFORMATION, QlmLicense.EVENT_ID_WRITE_LICENSE_SUCCESS, "ReadDataFromStore", string.Format("{0}={1} in store({2})", name, resultData, isoStore.Scope.ToString()));
					}
					else
					{
						QlmLicense.LogEvent(QlmLicense.EVENT_DETAILED_INFORMATION, QlmLicense.EVENT_ID_READ_LICENSE_STORE_NOT_FOUND, "ReadDataFromStore", string.Format("{0} in store({1}) not found", name, isoStore.Scope.ToString()));
					}
				}
				else
				{
					QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_INVALID_STORE, "ReadDataFromStore", "Invalid store");
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_FAILED_READ_LICENSE, "ReadDataFromStore", ex.Message);
			}

			return resultData;
		}



		/// <summary>
		/// Checks the User|Assembly store first, then the Machine|Assembly store if the first has
		/// no matching file. It reads from whichever store the variable ends up holding. If the
		/// first store is null, the call on the next line throws, and the outer catch logs it and
		/// returns an empty string.
		/// </summary>
		public static string ReadDataV3(string name)
		{
			string resultData = string.Empty;
			try
			{
				var machineLevelIsolatedStorage = GetMachineLevelIsolatedStorage();
				machineLevelIsolatedStorage.GetDirectoryNames("*");
				var files = machineLevelIsolatedStorage.GetFileNames(name);

				if (files.GetLength(0) == 0)
				{
					try
					{
						machineLevelIsolatedStorage = GetUserLevelIsolatedStorage();
						if (machineLevelIsolatedStorage != null)
						{
							files = machineLevelIsolatedStorage.GetFileNames(name);
						}
					}

					catch (Exception ex)
					{
						QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_ISOLATED_STORAGE_ERROR, "LogLicenseKeys", ex.Message);
					}
				}

				// If fetching the second store failed or returned null, files still holds the
				// first store's empty result, so the method returns here.
				if (files.GetLength(0) == 0)
				{
					return string.Empty;
				}

				using (var readerv3 = new StreamReader(new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, machineLevelIsolatedStorage)))
				{
					resultData = readerv3.ReadToEnd();
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_ISOLATED_STORAGE_ERROR, "LogLicenseKeys", ex.Message);
			}

			return resultData;
		}

		/// <summary>
		/// Deletes name from the stores selected by the flags. It then deletes name from every
		/// other-version store accepted by IsQlmStore and from the shared-folder files, whatever
		/// flags are set. ret is combined with AND, so any failed delete makes the result false.
		/// Each ClearDataInternal call overwrites errorMessage, so it ends up holding only the
		/// message from the last store cleared.
		/// </summary>
		public static bool ClearData(string name, EStoreKeysOptions storeKeysOptions, out string errorMessage)
		{
			IsolatedStorageFile isoStoreFile = null;
			bool ret = true;
			errorMessage = string.Empty;
			if ((storeKeysOptions & EStoreKeysOptions.ClearUserLevelKey) == EStoreKeysOptions.ClearUserLevelKey)
			{
				isoStoreFile = GetUserLevelIsolatedStorage();
				// If the user-level store cannot be opened, the method returns true at once. It
				// then skips the machine store, the other-version stores and the folder files.
				if (isoStoreFile == null)
				{
					return ret;
				}
				ret &= ClearDataInternal(isoStoreFile, name, out errorMessage);
			}

			if ((storeKeysOptions & EStoreKeysOptions.ClearMachineLevelKey) == EStoreKeysOptions.ClearMachineLevelKey)
			{
				isoStoreFile = GetMachineLevelIsolatedStorage();
				if (isoStoreFile != null)
				{
					ret &= ClearDataInternal(isoStoreFile, name, out errorMessage);
				}
			}

			try
			{
				var assemblies = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine | IsolatedStorageScope.Assembly);
				while (assemblies.MoveNext())
				{
					try
					{
						isoStoreFile = IsQlmStore((IsolatedStorageFile)assemblies.Current);
						if (isoStoreFile != null)
						{
							ret &= ClearDataInternal(isoStoreFile, name, out errorMessage);
						}
					}
					catch (Exception exp)
					{
						QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_READ_LICENSE_INVALID, "LogLicenseKeys", exp.Message);
					}
				}

				DeleteLicenseKeyFiles(name);
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_READ_LICENSE_FROM_PROGRAM_DATA, "LogLicenseKeys", ex.Message);
			}

			return ret;
		}

		/// <summary>
		/// Uses the same case-insensitive name match as WriteDataInStore. Failures on individual
		/// files are collected in errorMessage and make the result false.
		/// </summary>
		private static bool ClearDataInternal(IsolatedStorageFile isoStoreFile, string name, out string errorMessage)
		{
			bool ret = true;
			errorMessage = string.Empty;
			try
			{
				var foundFiles = isoStoreFile.GetFileNames(name);
				string fileName;
				for (var i = 0; i < foundFiles.Length; i++)
				{
					fileName = foundFiles[i];
					try
					{
						if (string.Compare(fileName, name, true) == 0)
						{
							isoStoreFile.DeleteFile(name);
						}
					}
					catch (Exception ex)
					{
						errorMessage += ex.Message;
						QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_FAILED_CLEAR_KEY, "LogLicenseKeys", ex.Message);
						ret = false;
					}
				}
			}
			catch (DirectoryNotFoundException ex1)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_FAILED_CLEAR_KEY, "LogLicenseKeys", ex1.Message);
				// A missing directory means there is nothing to delete, so it still counts as
				// success.
				ret = true;
			}
			catch (Exception ex)
			{
				errorMessage += ex.Message;
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_FAILED_CLEAR_KEY, "LogLicenseKeys", ex.Message);
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// Opens the Machine|Assembly-scoped store, which all users on the machine share for this
		/// assembly. If opening it throws, the error is logged and the method returns null.
		/// </summary>
		private static IsolatedStorageFile GetUserLevelIsolatedStorage()
		{
			IsolatedStorageFile isoStoreFile = null;
			try
			{
				isoStoreFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.Machine | IsolatedStorageScope.Assembly, null, null);
				if (isoStoreFile == null)
				{
					var strmsg = string.Format("User level license file can not be created");
					QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_INVALID_USER_STORE, "GetUserLevelIsolatedStorage", strmsg);
				}
			}
			catch (Exception ex)
			{
				var strmsg = string.Format("User level license file can not be created;{0}", ex.Message);
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_INVALID_USER_STORE, "GetUserLevelIsolatedStorage", strmsg);
			}

			return isoStoreFile;
		}

		/// <summary>
		/// Opens the User|Assembly-scoped store, which is private to the current user. If opening
		/// it throws, the error is logged and the method returns null.
		/// </summary>
		private static IsolatedStorageFile GetMachineLevelIsolatedStorage()
		{
			IsolatedStorageFile isoStoreFile = null;
			try
			{
				isoStoreFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
				if (isoStoreFile == null)
				{
					var strmsg = string.Format("Machine level license file can not be created");
					QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_INVALID_MACHINE_STORE, "GetMachineLevelIsolatedStorage", strmsg);
				}
			}
			catch (Exception ex)
			{
				var strmsg = string.Format("Machine level license file can not be created;{0}", ex.Message);
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_INVALID_MACHINE_STORE, "GetMachineLevelIsolatedStorage", strmsg);
			}

			return isoStoreFile;
		}

		public static IsolatedStorageFile IsQlmStore(IsolatedStorageFile i)
		{
			string type = null;
			string version = null;
			string currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

			try
			{
				var reader = new XmlTextReader(i.AssemblyIdentity.ToString(), XmlNodeType.Element, null);
				reader.Read();
				if (reader.NodeType == XmlNodeType.Element)
				{
					reader.MoveToAttribute("Type");
					type = reader.Value.ToLower();
					reader.MoveToAttribute("Version");
					version = reader.Value;
					if (type.StartsWith("qsoftwarelicensing."))
					{
						if ((version != currentVersion))
						{
							return i;
						}
					}
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(QlmLicense.EVENT_INFORMATION, QlmLicense.EVENT_ID_ISOLATED_STORAGE_NOT_QLM, "IsQlmStore", ex.Message);
			}

			return null;
		}

		/// <summary>
		/// Reads the RootDirectory property of the machine store for the domain, through reflection
		/// that includes non-public members. There is no catch here, so a missing property surfaces
		/// as an exception to the caller.
		/// </summary>
		public static string GetIsoStoragePath()
		{
			string userStoreForDomainPath = string.Empty;

			using (var userStoreForDomain = IsolatedStorageFile.GetMachineStoreForDomain())
			{
				userStoreForDomainPath = userStoreForDomain.GetType().GetProperty("RootDirectory", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(userStoreForDomain, null).ToString();
			}

			return userStoreForDomainPath;
		}


		/// <summary>
		/// Logs msg at the detailed information level, using the event id the caller passes in.
		/// </summary>
		private static void LogIsolatedStorageError(string msg, int eventID)
		{
			QlmLicense.LogEvent(QlmLicense.EVENT_DETAILED_INFORMATION, eventID, "LogIsolatedStorageError", msg);
		}
	}
}
