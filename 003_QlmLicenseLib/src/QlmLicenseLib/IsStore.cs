/*
 * Stores and retrieves named text values in .NET isolated storage at a roaming per-user scope and
 * a per-machine scope, both isolated by assembly. WriteData and ClearData act on whichever scopes
 * the EStoreKeysOptions flags select. ReadData falls back in a fixed order: the preferred scope,
 * then the other scope, then every machine-scope store accepted by IsQlmStore, then key files in
 * three directories. A value found by that fallback search is written back into the last scope
 * store tried. Each call opens its own stores; the class keeps no shared state.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Xml;

namespace QlmLicenseLib
{
	public class IsStore
	{
		private const string ClassName = "IsStore";

		/// <summary>
		/// Each scope is tried on its own, so a failure at one level does not stop the other.
		/// Returns true when at least one level succeeded. Example: both flags set, user write
		/// succeeds and machine write throws, so the result is true, userLevelResult true,
		/// machineLevelResult false, and errorMessage holds only the machine-level text. With
		/// neither flag set it returns false and errorMessage stays empty.
		/// </summary>
		public static bool WriteData(string name, string data, EStoreKeysOptions storeKeyOption, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
		{
			errorMessage = string.Empty;
			userLevelResult = false;
			machineLevelResult = false;
			// The mask test requires every bit of EStoreKeysPerUser to be present in
			// storeKeyOption.
			var num = (storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser;
			if (num)
			{
				IsolatedStorageFile isoStore = null;
				try
				{
					isoStore = GetUserStore();
					WriteToStore(name, data, isoStore);
					userLevelResult = true;
				}
				catch (Exception ex)
				{
					ErrorReporter.Log(1, 5, ResourceStringLookup.Get(31233), errorMessage);
					userLevelResult = false;
					// Messages are appended rather than assigned, so a failure at both levels
					// leaves both descriptions in errorMessage.
					errorMessage += StringFormatter2.Format(ResourceStringLookup.Get(31648), ExceptionDescriber.Describe(ex));
				}
			}
			var num2 = (storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine;
			if (num2)
			{
				IsolatedStorageFile isoStore = null;
				try
				{
					isoStore = GetMachineStore();
					WriteToStore(name, data, isoStore);
					machineLevelResult = true;
				}
				catch (Exception ex2)
				{
					ErrorReporter.Log(1, 10, ResourceStringLookup.Get(31233), errorMessage);
					machineLevelResult = false;
					errorMessage += StringFormatter2.Format(ResourceStringLookup.Get(31572), ExceptionDescriber.Describe(ex2));
				}
			}
			return userLevelResult || machineLevelResult;
		}

		/// <summary>
		/// Replaces any existing file named name in the store with data. It throws on a null store
		/// or on a failed write, and callers rely on that to mark the level as failed.
		/// </summary>
		private static void WriteToStore(string name, string data, IsolatedStorageFile isoStore)
		{
			var value = isoStore != null;
			if (!value)
			{
				var text = MessageFormatter.Format(ResourceStringLookup.Get(30897), name, data);
				ErrorReporter.Log(1, 95, ResourceStringLookup.Get(31096), text);
				// A null store comes from GetUserStore or GetMachineStore having already logged
				// and swallowed their own failure.
				throw ArgumentExceptionFactory.Create(text);
			}
			var text2 = ErrorMessageFormatter.Format(ResourceStringLookup.Get(31088), name, data, StoreScopeReader.GetScope(isoStore).ToString());
			ErrorReporter.Log(4, 100, ResourceStringLookup.Get(31096), text2);
			// The matching file is removed first because the stream below is opened with
			// FileMode.CreateNew, which fails if the file already exists.
			var array = StoreFileLister.GetFileNames(isoStore, name);
			foreach (var text3 in array)
			{
				try
				{
					if (CaseInsensitiveMatcher.Compare(text3, name, true) == 0)
					{
						StoreFileRemover.DeleteFile(isoStore, name);
					}
				}
				catch (Exception ex)
				{
					var text4 = MessageFormatter.Format(ResourceStringLookup.Get(31029), text3, ExceptionDescriber.Describe(ex));
					ErrorReporter.Log(1, 15, ResourceStringLookup.Get(31096), text4);
				}
			}
			try
			{
				// The using declaration disposes the writer when the try block ends, which flushes
				// data to the store file.
				using var writer = StreamWriterFactory.Create(StoreStreamFactory.Create(name, FileMode.CreateNew, isoStore));
				TextWriterHelper.Write(writer, data);
				var text5 = ErrorMessageFormatter.Format(ResourceStringLookup.Get(30445), name, data, StoreScopeReader.GetScope(isoStore).ToString());
				ErrorReporter.Log(4, 105, ResourceStringLookup.Get(31096), text5);
			}
			catch (Exception ex2)
			{
				ErrorReporter.Log(1, 20, ResourceStringLookup.Get(31096), ExceptionDescriber.Describe(ex2));
				// The rethrow lets WriteData catch the failure and report that level as
				// unsuccessful.
				throw;
			}
		}

		/// <summary>
		/// Prefers the user scope and allows the fallback search through other stores and key
		/// files.
		/// </summary>
		public static string ReadData(string name)
		{
			return ReadData(name, false, true);
		}

		/// <summary>
		/// Returns string.Empty when name is null or empty, or when no source yields a value. Any
		/// exception in the main flow is logged and whatever text was already found is returned.
		/// </summary>
		public static string ReadData(string name, bool favorMachineLevelLicenseKey, bool readPreviousVersionKeys)
		{
			string text = string.Empty;
			try
			{
				var value = StringChecks.IsNullOrEmpty(name);
				if (value)
				{
					ErrorReporter.Log(1, 75, ResourceStringLookup.Get(30607), ResourceStringLookup.Get(30054));
					return string.Empty;
				}
				IsolatedStorageFile isolatedStorageFile = null;
				var num = favorMachineLevelLicenseKey;
				if (num)
				{
					isolatedStorageFile = GetMachineStore();
				}
				else
				{
					isolatedStorageFile = GetUserStore();
				}
				// ReadDataFromStore accepts a null store and returns empty, so a scope that could
				// not be opened falls through to the next step.
				text = ReadDataFromStore(isolatedStorageFile, name);
				var flag = StringChecks.IsNullOrEmpty(text);
				if (flag)
				{
					// Only the opposite scope is tried here. isolatedStorageFile now points at
					// that store, which is where the write-back below goes.
					try
					{
						var num2 = favorMachineLevelLicenseKey;
						if (num2)
						{
							isolatedStorageFile = GetUserStore();
						}
						else
						{
							isolatedStorageFile = GetMachineStore();
						}
						text = ReadDataFromStore(isolatedStorageFile, name);
					}
					catch (Exception ex)
					{
						ErrorReporter.Log(1, 25, ResourceStringLookup.Get(30607), ExceptionDescriber.Describe(ex));
					}
				}
				// Example: favorMachineLevelLicenseKey false, with nothing in the user or machine
				// store, leads to the scan below. Each machine-scope store that IsQlmStore accepts
				// is read until one returns non-empty text.
				var flag2 = StringChecks.IsNullOrEmpty(text) && readPreviousVersionKeys;
				if (flag2)
				{
					IEnumerator enumerator = StoreEnumeratorFactory.GetEnumerator(IsolatedStorageScope.Machine);
					while (EnumeratorHelper.MoveNext(enumerator))
					{
						IsolatedStorageFile isoStore = IsQlmStore((IsolatedStorageFile)EnumeratorCurrent.Get(enumerator));
						var flag3 = isoStore != null;
						if (flag3)
						{
							text = ReadDataFromStore(isoStore, name);
							var flag4 = !StringChecks.IsNullOrEmpty(text);
							if (flag4)
							{
								break;
							}
						}
					}
					// Directory key files are consulted only after every accepted isolated store
					// came back empty.
					if (StringChecks.IsNullOrEmpty(text))
					{
						text = ReadPreviousVersionKey(name);
					}
					var flag5 = !StringChecks.IsNullOrEmpty(text);
					if (flag5)
					{
						// If the target store is null, WriteToStore throws. The outer catch logs
						// it, and text was already assigned, so the value is still returned.
						WriteToStore(name, text, isolatedStorageFile);
					}
				}
			}
			catch (Exception ex2)
			{
				ErrorReporter.Log(1, 30, ResourceStringLookup.Get(30607), ExceptionDescriber.Describe(ex2));
			}
			return text;
		}

		/// <summary>
		/// Checks three directories in a fixed order and returns the first non-empty file content.
		/// Failures are logged and give string.Empty.
		/// </summary>
		private static string ReadPreviousVersionKey(string name)
		{
			string text = string.Empty;
			try
			{
				var directory = PathNormalizer.Normalize(ResourceStringLookup.Get(28850));
				text = ReadKeyFile(name, directory);
				var flag = !StringChecks.IsNullOrEmpty(text);
				if (flag)
				{
					return text;
				}
				directory = PathNormalizer.Normalize(ResourceStringLookup.Get(28773));
				text = ReadKeyFile(name, directory);
				var flag2 = !StringChecks.IsNullOrEmpty(text);
				if (flag2)
				{
					return text;
				}
				directory = PathNormalizer.Normalize(ResourceStringLookup.Get(27202));
				text = ReadKeyFile(name, directory);
			}
			catch (Exception ex)
			{
				ErrorReporter.Log(1, 135, ResourceStringLookup.Get(27029), ExceptionDescriber.Describe(ex));
			}
			return text;
		}

		/// <summary>
		/// Each of the three directories is handled separately. A failed delete is ignored, so the
		/// remaining directories are still processed.
		/// </summary>
		private static void DeletePreviousVersionKeyFiles(string name)
		{
			var text = string.Empty;
			try
			{
				var directory = PathNormalizer.Normalize(ResourceStringLookup.Get(26509));
				text = FindKeyFile(name, directory);
				var flag = !StringChecks.IsNullOrEmpty(text);
				if (flag)
				{
					try
					{
						FileRemover.Delete(text);
					}
					catch
					{
					}
				}
				directory = PathNormalizer.Normalize(ResourceStringLookup.Get(26540));
				text = FindKeyFile(name, directory);
				var flag2 = !StringChecks.IsNullOrEmpty(text);
				if (flag2)
				{
					try
					{
						FileRemover.Delete(text);
					}
					catch
					{
					}
				}
				directory = PathNormalizer.Normalize(ResourceStringLookup.Get(26425));
				text = FindKeyFile(name, directory);
				var flag3 = !StringChecks.IsNullOrEmpty(text);
				if (flag3)
				{
					try
					{
						FileRemover.Delete(text);
					}
					catch
					{
					}
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.Log(1, 145, ResourceStringLookup.Get(25823), ExceptionDescriber.Describe(ex));
			}
		}

		/// <summary>
		/// Returns the full text of the file FindKeyFile locates, or string.Empty when none is
		/// found or the read fails.
		/// </summary>
		private static string ReadKeyFile(string name, string directory)
		{
			string text = string.Empty;
			try
			{
				var text2 = FindKeyFile(name, directory);
				var flag = !StringChecks.IsNullOrEmpty(text2);
				if (flag)
				{
					text = FileTextReader.ReadAllText(text2);
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.Log(1, 140, ResourceStringLookup.Get(25699), ExceptionDescriber.Describe(ex));
			}
			return text;
		}

		/// <summary>
		/// Searches directory and all its subdirectories with a looked-up search pattern. A match
		/// is a path whose ProcessNameFormatter.Format result compares equal to name, with the
		/// ignore flag set. The loop does not stop at the first hit, so the last matching path is
		/// returned.
		/// </summary>
		private static string FindKeyFile(string name, string directory)
		{
			var text = string.Empty;
			try
			{
				var array = DirectoryFileLister.GetFiles(directory, ResourceStringLookup.Get(26061), SearchOption.AllDirectories);
				// A null or empty result leaves text as string.Empty.
				var flag = array != null && ArrayElementReader.GetLength(array, 0) > 0;
				if (flag)
				{
					foreach (var text2 in array)
					{
						var fileName = ProcessNameFormatter.Format(text2);
						var flag2 = CaseInsensitiveMatcher.Compare(fileName, name, true) == 0;
						if (flag2)
						{
							text = text2;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.Log(2, 155, ResourceStringLookup.Get(26063), ExceptionDescriber.Describe(ex));
			}
			return text;
		}

		/// <summary>
		/// Opens name for reading only when the store's listing for that name is non-empty, so a
		/// missing file gives string.Empty rather than an exception. A null store is logged and
		/// also gives string.Empty.
		/// </summary>
		public static string ReadDataFromStore(IsolatedStorageFile isoStore, string name)
		{
			string text = string.Empty;
			try
			{
				var value = isoStore != null;
				if (value)
				{
					var array = StoreFileLister.GetFileNames(isoStore, name);
					var flag = array != null && ArrayElementReader.GetLength(array, 0) > 0;
					if (flag)
					{
						// The stream is not in a using of its own; it is passed to the reader,
						// which the using below disposes.
						var stream = StoreStreamOpener.Open(name, FileMode.Open, FileAccess.Read, isoStore);
						using var reader = StreamReaderFactory.Create(stream);
						text = ProductPropertiesReader.ReadAll(reader);
						ErrorReporter.Log(4, 130, ResourceStringLookup.Get(25984), ErrorMessageFormatter.Format(ResourceStringLookup.Get(24711), name, text, StoreScopeReader.GetScope(isoStore).ToString()));
					}
					else
					{
						ErrorReporter.Log(4, 85, ResourceStringLookup.Get(25984), MessageFormatter.Format(ResourceStringLookup.Get(24757), name, StoreScopeReader.GetScope(isoStore).ToString()));
					}
				}
				else
				{
					ErrorReporter.Log(1, 80, ResourceStringLookup.Get(25984), ResourceStringLookup.Get(24600));
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.Log(1, 35, ResourceStringLookup.Get(25984), ExceptionDescriber.Describe(ex));
			}
			return text;
		}

		/// <summary>
		/// Reads name from the machine-scope store only. It returns string.Empty when the listing
		/// for name is empty or when any step throws.
		/// </summary>
		public static string ReadDataV3(string name)
		{
			string[] array = null;
			string text2 = string.Empty;
			try
			{
				var isolatedStorageFile = GetMachineStore();
				StoreDirectoryLister.GetDirectoryNames(isolatedStorageFile, ResourceStringLookup.Get(25021));
				array = StoreFileLister.GetFileNames(isolatedStorageFile, name);
				// The listing is taken a second time from a freshly opened machine store before
				// giving up.
				var text = ArrayElementReader.GetLength(array, 0) == 0;
				if (text)
				{
					try
					{
						isolatedStorageFile = GetMachineStore();
						var value = isolatedStorageFile != null;
						if (value)
						{
							array = StoreFileLister.GetFileNames(isolatedStorageFile, name);
						}
					}
					catch (Exception ex)
					{
						ErrorReporter.Log(1, 40, ResourceStringLookup.Get(25010), ExceptionDescriber.Describe(ex));
					}
				}
				var value2 = ArrayElementReader.GetLength(array, 0) == 0;
				if (value2)
				{
					return string.Empty;
				}
				var stream = StoreStreamOpener.Open(name, FileMode.Open, FileAccess.Read, isolatedStorageFile);
				using var reader = StreamReaderFactory.Create(stream);
				text2 = ProductPropertiesReader.ReadAll(reader);
			}
			catch (Exception ex2)
			{
				ErrorReporter.Log(1, 45, ResourceStringLookup.Get(25010), ExceptionDescriber.Describe(ex2));
			}
			return text2;
		}

		/// <summary>
		/// The user and machine scopes are cleared according to the flags. Every machine-scope
		/// store that IsQlmStore accepts is then cleared, and previous-version key files are
		/// removed, whatever the flags are.
		/// </summary>
		public static bool ClearData(string name, EStoreKeysOptions storeKeysOptions, out string errorMessage)
		{
			var result = true;
			errorMessage = string.Empty;
			IsolatedStorageFile isoStore = null;
			var flag = (storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser;
			if (flag)
			{
				isoStore = GetUserStore();
				var flag2 = isoStore == null;
				if (!flag2)
				{
					// result is combined with &=, so a single failed ClearStore makes the overall
					// result false. errorMessage is reassigned by each ClearStore call and holds
					// the text from the last call made.
					result &= ClearStore(isoStore, name, out errorMessage);
				}
			}
			var flag3 = (storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine;
			if (flag3)
			{
				isoStore = GetMachineStore();
				var flag4 = isoStore != null;
				if (flag4)
				{
					result &= ClearStore(isoStore, name, out errorMessage);
				}
			}
			try
			{
				IEnumerator enumerator = StoreEnumeratorFactory.GetEnumerator(IsolatedStorageScope.Machine);
				while (EnumeratorHelper.MoveNext(enumerator))
				{
					// This per-store try lets one unreadable store be logged without ending the
					// enumeration.
					try
					{
						isoStore = IsQlmStore((IsolatedStorageFile)EnumeratorCurrent.Get(enumerator));
						var flag5 = isoStore != null;
						if (flag5)
						{
							result &= ClearStore(isoStore, name, out errorMessage);
						}
					}
					catch (Exception ex)
					{
						ErrorReporter.Log(1, 50, ResourceStringLookup.Get(24884), ExceptionDescriber.Describe(ex));
					}
				}
				DeletePreviousVersionKeyFiles(name);
			}
			catch (Exception ex2)
			{
				ErrorReporter.Log(1, 55, ResourceStringLookup.Get(24884), ExceptionDescriber.Describe(ex2));
			}
			return result;
		}

		/// <summary>
		/// Returns false only when a delete or the listing throws, with the descriptions collected
		/// in errorMessage.
		/// </summary>
		private static bool ClearStore(IsolatedStorageFile isoStore, string name, out string errorMessage)
		{
			string[] array = null;
			bool flag = true;
			errorMessage = string.Empty;
			try
			{
				array = StoreFileLister.GetFileNames(isoStore, name);
				var list = array;
				foreach (var text in list)
				{
					try
					{
						var flag2 = CaseInsensitiveMatcher.Compare(text, name, true) == 0;
						if (flag2)
						{
							StoreFileRemover.DeleteFile(isoStore, name);
						}
					}
					catch (Exception ex)
					{
						errorMessage += ExceptionDescriber.Describe(ex);
						flag = false;
						ErrorReporter.Log(1, 60, ResourceStringLookup.Get(40956), ExceptionDescriber.Describe(ex));
					}
				}
			}
			catch (DirectoryNotFoundException ex2)
			{
				flag = true;
				ErrorReporter.Log(1, 65, ResourceStringLookup.Get(40956), ExceptionDescriber.Describe(ex2));
			}
			catch (Exception ex3)
			{
				errorMessage += ExceptionDescriber.Describe(ex3);
				flag = false;
				ErrorReporter.Log(1, 65, ResourceStringLookup.Get(40956), ExceptionDescriber.Describe(ex3));
			}
			return flag;
		}

		/// <summary>
		/// Returns null instead of throwing when the roaming, assembly-isolated user store cannot
		/// be obtained. Callers must check for null.
		/// </summary>
		private static IsolatedStorageFile GetUserStore()
		{
			IsolatedStorageFile result = null;
			try
			{
				result = StoreFactory.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null);
				var value = result == null;
				if (value)
				{
					var text = StringFormatter.Format(ResourceStringLookup.Get(40740), ReadOnlySpan<object>.Empty);
					ErrorReporter.Log(1, 120, ResourceStringLookup.Get(39610), text);
				}
			}
			catch (Exception ex)
			{
				var text2 = StringFormatter2.Format(ResourceStringLookup.Get(39602), ExceptionDescriber.Describe(ex));
				ErrorReporter.Log(1, 125, ResourceStringLookup.Get(39610), text2);
			}
			return result;
		}

		/// <summary>
		/// Opens the assembly-isolated machine-scope store. Any failure is logged and null is
		/// returned.
		/// </summary>
		private static IsolatedStorageFile GetMachineStore()
		{
			IsolatedStorageFile result = null;
			try
			{
				result = StoreFactory.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.Machine, null, null);
				var value = result == null;
				if (value)
				{
					var text = StringFormatter.Format(ResourceStringLookup.Get(39544), ReadOnlySpan<object>.Empty);
					ErrorReporter.Log(1, 110, ResourceStringLookup.Get(39520), text);
				}
			}
			catch (Exception ex)
			{
				var text2 = StringFormatter2.Format(ResourceStringLookup.Get(39457), ExceptionDescriber.Describe(ex));
				ErrorReporter.Log(1, 115, ResourceStringLookup.Get(39520), text2);
			}
			return result;
		}

		/// <summary>
		/// Returns isoStore when its identity parses as an XML element whose first looked-up
		/// attribute, passed through ServerUrlResolver.Resolve, equals a looked-up string. The
		/// second attribute must also pass ConnectionStringMatcher.Matches against text derived
		/// from this assembly's location. In every other case, including any exception, it returns
		/// null.
		/// </summary>
		public static IsolatedStorageFile IsQlmStore(IsolatedStorageFile isoStore)
		{
			var text2 = StringBuilderText.ToText(ModuleInfoReader.GetInfo(AssemblyLocationReader.GetLocation(Assembly.GetExecutingAssembly())));
			try
			{
				var text3 = StringBuilderText.ToText(StoreIdentityReader.GetIdentity(isoStore));
				XmlTextReader xmlReader = XmlFragmentReaderFactory.Create(text3, XmlNodeType.Element, null);
				// Prohibiting DTD processing makes the reader reject identity text that contains a
				// document type declaration instead of processing it.
				xmlReader.DtdProcessing = DtdProcessing.Prohibit;
				ReaderInitializer.Read(xmlReader);
				var isElement = XmlNodeTypeReader.GetNodeType(xmlReader) == XmlNodeType.Element;
				if (isElement)
				{
					XmlAttributeNavigator.MoveToAttribute(xmlReader, ResourceStringLookup.Get(39839));
					var xml = ServerUrlResolver.Resolve(XmlValueReader.GetValue(xmlReader));
					XmlAttributeNavigator.MoveToAttribute(xmlReader, ResourceStringLookup.Get(39842));
					var key = XmlValueReader.GetValue(xmlReader);
					var flag4 = StringComparer.AreEqual(xml, ResourceStringLookup.Get(39708));
					if (flag4)
					{
						var flag6 = ConnectionStringMatcher.Matches(key, text2);
						if (flag6)
						{
							return isoStore;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.Log(1, 70, ResourceStringLookup.Get(39698), ExceptionDescriber.Describe(ex));
			}
			return null;
		}

		/// <summary>
		/// Uses reflection to read a property named by a looked-up string from the default store's
		/// runtime type, and the binding flags include non-public members. The finally block
		/// disposes the store even when the lookup throws, and the exception still propagates.
		/// </summary>
		public static string GetIsoStoragePath()
		{
			var value = string.Empty;
			var isolatedStorageFile = DefaultStoreProvider.GetStore();
			try
			{
				var propertyInfo = PropertyLookup.GetProperty(TypeResolver.GetTypeOf(isolatedStorageFile), ResourceStringLookup.Get(39741), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				var rawValue = PropertyValueReader.GetValue(propertyInfo, isolatedStorageFile, null);
				value = StringBuilderText.ToText(rawValue);
			}
			finally
			{
				var value2 = isolatedStorageFile != null;
				if (value2)
				{
					DisposeHelper.Dispose(isolatedStorageFile);
				}
			}
			return value;
		}

		/// <summary>
		/// Writes a message with the given code through ErrorReporter.Log at the same
		/// first-argument value used for successful-operation messages elsewhere in the class.
		/// </summary>
		private static void LogReadWrite(string message, int code)
		{
			ErrorReporter.Log(4, code, ResourceStringLookup.Get(39112), message);
		}
	}
}
