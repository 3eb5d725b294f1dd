/*
 * Keeps a named text value in isolated storage, either per user (roaming, scoped by assembly) or
 * per machine (scoped by assembly), or both. Writes replace any existing file of that name in each
 * selected scope. Reads try a preferred scope, then the other one, then optionally older machine
 * stores picked by IsQlmStore, and finally .qlmx files found under environment-expanded folders,
 * copying a value found there back into isolated storage. Clearing removes the value from the
 * selected scopes, the older stores and the custom files. Most failures are logged through
 * QlmLicense.LogEvent and come back as empty strings or false, while WriteDataWorker rethrows so
 * WriteData can record the failure.
 */
using System;
using System.Data;
using System.IO.IsolatedStorage;
using System.Runtime;
using System.Xml;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;
using System.Reflection;

namespace QlmLicenseLib
{
	/// <summary>Allows for the storage of the license string both at the user and machine level</summary>
	public partial class IsStore
	{
		const string ou = "IsStore";	// organizational unit

		/// <summary>Stores the data.</summary>
		/// <param name="name">Name.</param>
		/// <param name="data">Data.</param>
		/// <param name="storeKeyOption">Store keys option.</param>
		/// <param name="userLevelResult">If set to <see langword="true"/> user level result.</param>
		/// <param name="machineLevelResult">If set to <see langword="true"/> machine level result.</param>
		/// <param name="errorMessage">Error message.</param>
		public static bool WriteData( string name, string data, EStoreKeysOptions storeKeyOption,
			out bool userLevelResult, out bool machineLevelResult, out string errorMessage )
		{
			IsolatedStorageFile isoStore;

			userLevelResult = true;
			machineLevelResult = true;

			errorMessage = string.Empty;

			// The two flags are tested independently, so with both bits set each scope is tried
			// and a failure in the user scope does not stop the machine write.
			if ( ( storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser ) == EStoreKeysOptions.EStoreKeysPerUser )
			{
				try
				{
					// StoreUserAdmin returns null instead of throwing when the store cannot be
					// opened; WriteDataWorker then throws on null, which lands in this catch.
					isoStore = StoreUserAdmin();
					WriteDataWorker( name, data, isoStore );
				}
				catch ( System.Exception ex )
				{
					// Messages are appended with +=, so when both scopes fail errorMessage holds
					// both texts.
					errorMessage += string.Format( ExceptionKey, ex.Message );
					QlmLicense.LogEvent( EventLogEntryType.Error, 5, EventSourceKey, errorMessage );
					userLevelResult = false;
				}
			}

			if ( ( storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine ) == EStoreKeysOptions.EStoreKeysPerMachine )
			{
				try
				{
					isoStore = StoreMachineAdmin();
					WriteDataWorker( name, data, isoStore );
				}
				catch ( System.Exception ex )
				{
					errorMessage += string.Format( ExceptionMachineKey, ex.Message );
					QlmLicense.LogEvent( EventLogEntryType.Error, 10, EventSourceKey, errorMessage );
					machineLevelResult = false;
				}
			}

			// True when at least one scope succeeded; with neither flag set both results stay
			// true, so the call returns true without writing anything.
			return ( userLevelResult || machineLevelResult );
		}

		/// <summary>
		/// Deletes any existing file of this name before creating it with FileMode.CreateNew, which
		/// throws if the file still exists; a failed delete therefore surfaces as the rethrown
		/// create error.
		/// </summary>
		static void WriteDataWorker( string name, string data, IsolatedStorageFile isoStore )
		{
			if ( isoStore == null )
			{
				String errMsg = string.Format( "isoStore == null, name = {0}, data = {1}", name, MaskData( data ) );
				QlmLicense.LogEvent( EventLogEntryType.Error, 95, EventSourceKey, errMsg );
				throw new Exception( errMsg );
			}
			// This message is logged before the write happens; the one at the end of the using
			// block confirms the write.
			String successMsg = string.Format( SuccessMsgKey, name, MaskData( data ), isoStore.Scope.ToString() );
			QlmLicense.LogEvent( EventLogEntryType.Information, 100, EventSourceKey, successMsg );

			// GetFileNames treats name as a search pattern, so the case-insensitive compare below
			// limits deletion to the exact name.
			String[] fileNames = isoStore.GetFileNames( name );
			if ( fileNames.Length > 0 )
			{
				for ( Int32 i = 0; i < fileNames.Length; i++ )
				{
					String fileName = fileNames[i];
					try
					{
						if ( String.Compare( fileName, name, true ) == 0 )
							isoStore.DeleteFile( name );
					}
					catch ( Exception ex )
					{
						String errMsg = string.Format( DeleteFileKey, fileName, ex.Message );
						QlmLicense.LogEvent( EventLogEntryType.Error, 15, EventSourceKey, errMsg );
					}
					 
				}
			}
			try
			{
				using ( StreamWriter sw = new StreamWriter( new IsolatedStorageFileStream( name, FileMode.CreateNew, isoStore ) ) )
				{
					sw.Write( data );
					String writtenMsg = string.Format( WrittenMsgKey, name, MaskData( data ), isoStore.Scope.ToString() );
					QlmLicense.LogEvent( EventLogEntryType.Information, 105, EventSourceKey, writtenMsg );
				}
			}
			catch ( Exception ex )
			{
				QlmLicense.LogEvent( EventLogEntryType.Error, 20, EventSourceKey, ex.Message );
				throw;
			}
		}

		/// <summary>
		/// Null or empty values are returned unchanged and anything else becomes "***", so the logs
		/// show only whether data was present.
		/// </summary>
		static String MaskData( String data )
		{
			return String.IsNullOrEmpty( data ) ? data : "***";
		}


		/// <summary>Reads the data.</summary>
		/// <param name="name">
		/// Name.\
		/// </param>
		public static string ReadData( string name )
		{
			// Defaults: the user scope is tried first and the older version stores are searched.
			return ReadData( name, false, true );
		}

		/// <summary>Reads the data.</summary>
		/// <returns>The data.</returns>
		/// <param name="name">Name.</param>
		/// <param name="favorMachineLevelLicenseKey">If set to <see langword="true"/> favor machine level license key.</param>
		/// <param name="readPreviousVersionKeys">If set to <see langword="true"/> read previous version keys.</param>
		public static string ReadData( string name, bool favorMachineLevelLicenseKey, bool readPreviousVersionKeys )
		{
			IsolatedStorageFile isoStore;
			String retData = String.Empty;
			try
			{
				// An empty name returns at once without opening any store.
				if ( String.IsNullOrEmpty( name ) )
				{
					String errMsg = ArgIsNullOrEmptyKey;
					QlmLicense.LogEvent( EventLogEntryType.Error, 75, EventSourceKey, errMsg );
					return String.Empty;
				}
				isoStore = null;

				// Try to read the requested License String
				if ( favorMachineLevelLicenseKey )
				{
					isoStore = StoreMachineAdmin();
				}
				else
				{
					isoStore = StoreUserAdmin();
				}

				// ReadDataFromStore logs and returns empty for a null store, so a store that
				// failed to open simply falls through to the other scope.
				retData = ReadDataFromStore( isoStore, name );
				if ( String.IsNullOrEmpty( retData ) )
				{
					// Now try the other one
					try
					{
						if ( favorMachineLevelLicenseKey )
						{
							isoStore = StoreUserAdmin();
						}
						else
						{
							isoStore = StoreMachineAdmin();
						}

						retData = ReadDataFromStore( isoStore, name );
					}
					catch ( Exception ex )
					{
						QlmLicense.LogEvent( EventLogEntryType.Error, 25, EventSourceKey, ex.Message );
					}
				}

				// Try to read data in previous version Isolated Storage areas
				if ( String.IsNullOrEmpty( retData ) && readPreviousVersionKeys )
				{
					// Try to find it in one of the machine level storage spots
					IEnumerator storeEnumerator = IsolatedStorageFile.GetEnumerator( IsolatedStorageScope.Machine );
					while ( storeEnumerator.MoveNext() )
					{
						isoStore = IsQlmStore( ( IsolatedStorageFile )storeEnumerator.Current );
						if ( isoStore != null )
						{
							retData = ReadDataFromStore( isoStore, name );
							if ( !String.IsNullOrEmpty( retData ) )
							{
								break;
							}
						}
					}
					if ( String.IsNullOrEmpty( retData ) )
					{
						// When the custom file has a value, it is written into isoStore, which
						// still holds the last store assigned above: the last enumerated store's
						// IsQlmStore result (null if it did not match), or the fallback scope
						// store when the enumeration yielded nothing. A null store makes
						// WriteDataWorker throw, and the outer catch logs it while keeping
						// retData.
						retData = ReadCustomFile( name );
						if ( !String.IsNullOrEmpty( retData ) )
						{
							WriteDataWorker( name, retData, isoStore );
						}
					}
				}
			}
			catch ( Exception ex )
			{
				// Any exception not caught further in is logged, and whatever retData held at that
				// moment is returned.
				QlmLicense.LogEvent( EventLogEntryType.Error, 30, EventSourceKey, ex.Message );
			}

			return retData;
		}

		/// <summary>Reads the custom file.</summary>
		/// <returns>The custom file.</returns>
		/// <param name="name">Name.</param>
		static String ReadCustomFile( string name )
		{
			// Three folders are checked in a fixed order, and the first non-empty file content
			// wins; ExpandEnvironmentVariables leaves unknown variables unexpanded, so such a path
			// is searched as literal text.
			String retStr = String.Empty;
			// Try to find it at the custom file spot
			try
			{
				String driveLetter = Environment.ExpandEnvironmentVariables( AllUsersFolderKey );
				retStr = PathReadCustom( name, driveLetter );
				if ( !String.IsNullOrEmpty( retStr ) )
				{
					return retStr;
				}

				driveLetter = Environment.ExpandEnvironmentVariables( AllUsersFolderKey2 );
				retStr = PathReadCustom( name, driveLetter );
				if ( !String.IsNullOrEmpty( retStr ) )
				{
					return retStr;
				}

				driveLetter = Environment.ExpandEnvironmentVariables( CommonApplicationDataKey );
				retStr = PathReadCustom( name, driveLetter );
				if ( !String.IsNullOrEmpty( retStr ) )
				{
					return retStr;
				}
			}
			catch ( Exception ex )
			{
				QlmLicense.LogEvent( EventLogEntryType.Error, 135, EventSourceKey, ex.Message );
			}

			return retStr;
		}

		/// <summary>Deletes the custom file.</summary>
		/// <param name="name">Name.</param>
		static void DeleteCustomFile( string name )
		{
			// Unlike ReadCustomFile, all three folders are visited and a match is deleted in each.
			// PathFindCustomFile returns at most one path per folder, and failed deletes are
			// ignored.
			String retStr = String.Empty;
			// Try to find it at the custom file spot
			try
			{
				String driveLetter = Environment.ExpandEnvironmentVariables( AllUsersFolderKey );
				retStr = PathFindCustomFile( name, driveLetter );
				if ( !String.IsNullOrEmpty( retStr ) )
				{
					// If we found it -- then delete it
					try
					{
						File.Delete( retStr );
					}
					catch { }
				}

				driveLetter = Environment.ExpandEnvironmentVariables( AllUsersFolderKey2 );
				retStr = PathFindCustomFile( name, driveLetter );
				if ( !String.IsNullOrEmpty( retStr ) )
				{
					// If we found it -- then delete it
					try
					{
						File.Delete( retStr );
					}
					catch { }
				}

				driveLetter = Environment.ExpandEnvironmentVariables( CommonApplicationDataKey );
				retStr = PathFindCustomFile( name, driveLetter );
				if ( !String.IsNullOrEmpty( retStr ) )
				{
					// If we found it -- then delete it
					try
					{
						File.Delete( retStr );

					}
					catch { }
				}
			}
			catch ( Exception ex )
			{
				QlmLicense.LogEvent( EventLogEntryType.Error, 145, EventSourceKey, ex.Message );
			}
		}

		/// <summary>
		/// Returns empty when no matching file exists or when reading it fails; the read error is
		/// logged.
		/// </summary>
		static String PathReadCustom( string name, string folder )
		{
			String retStr = String.Empty;
			try
			{
				String customFile = PathFindCustomFile( name, folder );
				if ( !String.IsNullOrEmpty( customFile ) )
				{
					retStr = File.ReadAllText( customFile );
				}
			}
			catch ( Exception ex )
			{
				QlmLicense.LogEvent( EventLogEntryType.Error, 140, EventSourceKey, ex.Message );
			}
			return retStr;
		}

		/// <summary>Paths the find custom file.</summary>
		/// <returns>The find custom file.</returns>
		/// <param name="name">Name.</param>
		/// <param name="folder">Folder.</param>
		static String PathFindCustomFile( string name, string folder )
		{
			String retStr = String.Empty;
			try
			{
				// Searches the whole folder tree for .qlmx files. A missing or unreadable folder
				// throws here and is logged as a warning, yielding an empty result.
				String [] rgFiles = Directory.GetFiles( folder, "*.qlmx", SearchOption.AllDirectories );
				if ( null != rgFiles && rgFiles.GetLength( 0 ) > 0 )
				{
					// The loop does not break, so when several subfolders hold a file with this
					// name (ignoring case) the last one in the returned order wins.
					foreach ( String file in rgFiles )
					{
						if ( String.Compare(Path.GetFileName(file), name, true) == 0 )
						{
							retStr = file;
						}
					}
				}
			}
			catch ( Exception ex )
			{
				QlmLicense.LogEvent( EventLogEntryType.Warning, 155, EventSourceKey, ex.Message );
			}
			return retStr;
		}


		/// <summary>Reads the data from store.</summary>
		/// <returns>The data from store.</returns>
		/// <param name="isoStore">Iso store.</param>
		/// <param name="name">Name.</param>
		public static String ReadDataFromStore( IsolatedStorageFile isoStore, string name )
		{
			// Checks for the file with GetFileNames before opening it, so a missing file gives an
			// empty string and an information log rather than an exception.
			String retStr = String.Empty;

			try
			{
				if ( isoStore != null )
				{
					String[] fileNames = isoStore.GetFileNames( name );
					if ( null != fileNames && fileNames.GetLength( 0 ) > 0 )
					{
						using ( StreamReader isoReader = new StreamReader( new IsolatedStorageFileStream( name, FileMode.Open, FileAccess.Read, isoStore ) ) )
						{
							retStr = isoReader.ReadToEnd();
							QlmLicense.LogEvent( EventLogEntryType.Information, 130, EventName, string.Format( SuccessMsg, name, MaskData( retStr ), isoStore.Scope.ToString() ) );
						}
					}
					else
					{
						QlmLicense.LogEvent( EventLogEntryType.Information, 85, EventName, string.Format( FileNotFoundMsg, name, isoStore.Scope.ToString() ) );
					}
				}
				else
				{
					QlmLicense.LogEvent( EventLogEntryType.Error, 80, EventName, QlmStoreNullMsg );
				}
			}
			catch ( Exception ex )
			{
				QlmLicense.LogEvent( EventLogEntryType.Error, 35, EventName, ex.Message );
			}
			return retStr;
		}

		/// <summary>Reads the data v3.</summary>
		/// <returns>The data v3.</returns>
		/// <param name="name">Name.</param>
		public static String ReadDataV3( string name )
		{
			// Reads only the machine-scope store; if no file of this name is found, the store is
			// fetched once more and searched again. Any failure returns an empty string.
			IsolatedStorageFile isoStoreFile;
			String[] retArr;
			String retStr = String.Empty;

			try
			{
				isoStoreFile = StoreMachineAdmin();
				isoStoreFile.GetDirectoryNames( "Morgan*" );
				retArr = isoStoreFile.GetFileNames( name );
				if ( retArr.GetLength( 0 ) == 0 )
				{
					try
					{
						isoStoreFile = StoreMachineAdmin();
						if ( null != isoStoreFile )
						{
							retArr = isoStoreFile.GetFileNames( name );
						}
					}
					catch ( Exception ex )
					{
						QlmLicense.LogEvent( EventLogEntryType.Error, 40, EventName, ex.Message );
					}
				}
				if ( retArr.GetLength( 0 ) > 0 )
				{
					// Opens the file in whichever store the last successful GetStore call
					// produced.
					using ( StreamReader isoReader = new StreamReader( new IsolatedStorageFileStream( name, FileMode.Open, FileAccess.Read, isoStoreFile ) ) )
					{
						retStr = isoReader.ReadToEnd();
					}
				}
			}
			catch ( Exception ex )
			{
				QlmLicense.LogEvent( EventLogEntryType.Error, 45, EventName, ex.Message );
			}
			return retStr;
		}

		/// <summary>Clears the data.</summary>
		/// <param name="name">Name.</param>
		/// <param name="storeKeysOptions">Store keys options.</param>
		/// <param name="errorMessage">Error message, if any.</param>
		public static Boolean ClearData( string name, EStoreKeysOptions storeKeysOptions, out String errorMessage )
		{
			// retVal is combined with &=, so one failing scope makes the result false.
			// errorMessage is an out argument overwritten by each ClearDataWorker call, so only
			// the last call's message remains.
			IsolatedStorageFile isoStore;
			Boolean retVal = true;

			errorMessage = String.Empty;

			if ( ( storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser ) == EStoreKeysOptions.EStoreKeysPerUser )
			{
				isoStore = null;

				{
					isoStore = StoreUserAdmin();
				}

				// If the user store cannot be opened, the method returns true at once and skips
				// the machine scope, the older stores and the custom files.
				if ( isoStore == null )
					return retVal;

				retVal &= ClearDataWorker( isoStore, name, out errorMessage );
			}

			if ( ( storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine ) == EStoreKeysOptions.EStoreKeysPerMachine )
			{
				isoStore = StoreMachineAdmin();
				if ( null != isoStore )
				{
					retVal &= ClearDataWorker( isoStore, name, out errorMessage );
				}
			}

			// Older version stores and custom files are cleared whatever flags were passed, and
			// one store's failure is logged without ending the loop.
			try
			{
				// Find this in old Isolated Storage places
				IEnumerator storeEnumerator = IsolatedStorageFile.GetEnumerator( IsolatedStorageScope.Machine );
				while ( storeEnumerator.MoveNext() )
				{
					try
					{
						isoStore = IsQlmStore( ( IsolatedStorageFile )storeEnumerator.Current );
						if ( isoStore != null )
						{
							retVal &= ClearDataWorker( isoStore, name, out errorMessage );
						}
					}
					catch ( Exception ex )
					{
						QlmLicense.LogEvent( EventLogEntryType.Error, 50, EventSourceKey, ex.Message );
					}
				}
				DeleteCustomFile( name );
			}
			catch ( Exception ex )
			{
				QlmLicense.LogEvent( EventLogEntryType.Error, 55, EventSourceKey, ex.Message );
			}

			return retVal;
		}

		/// <summary>
		/// Each file error is added to errorMessage and sets the result to false, but the remaining
		/// names are still processed. A DirectoryNotFoundException counts as success because there
		/// is nothing to delete, and it adds no message.
		/// </summary>
		static Boolean ClearDataWorker( IsolatedStorageFile isoStoreFile, String name, out String errorMessage )
		{
			Boolean retVal = true;
			String[] rtnStrArr;
			String fileName = String.Empty;
			errorMessage = String.Empty;

			try
			{
				rtnStrArr = isoStoreFile.GetFileNames( name );
				if ( null != rtnStrArr )
				{
					for ( Int32 i = 0; i < rtnStrArr.GetLength( 0 ); i++ )
					{
						fileName = rtnStrArr[i];
						try
						{
							if ( String.Compare( fileName, name, true ) == 0 )
								isoStoreFile.DeleteFile( name );
						}
						catch ( Exception ex )
						{
							errorMessage += ex.Message;
							QlmLicense.LogEvent( EventLogEntryType.Error, 60, EventName, ex.Message );
							retVal = false;
						}
					}
				}
			}
			catch ( DirectoryNotFoundException ex )
			{
				QlmLicense.LogEvent( EventLogEntryType.Error, 65, EventName, ex.Message );
				retVal = true;
			}
			catch ( Exception ex )
			{
				errorMessage += ex.Message;
				QlmLicense.LogEvent( EventLogEntryType.Error, 65, EventName, ex.Message );
				retVal = false;
			}

			return retVal;
		}

		/// <summary>Stores the user admin.</summary>
		/// <returns>The user admin.</returns>
		static IsolatedStorageFile StoreUserAdmin()
		{
			// Opens the per-user roaming store for this assembly. Exceptions are logged and null
			// is returned, so every caller must handle null.
			IsolatedStorageFile retFile = null;

			try
			{
				retFile = IsolatedStorageFile.GetStore( IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null );
				if ( retFile == null )
				{
					String errMsg = string.Format( UserNullMsg );
					QlmLicense.LogEvent( EventLogEntryType.Error, 120, EventName, errMsg );
				}
			}
			catch ( Exception ex )
			{
				String errMsg = string.Format( UserExceptMsg, ex.Message );
				QlmLicense.LogEvent( EventLogEntryType.Error, 125, EventName, errMsg );
			}
			return retFile;
		}

		/// <summary>Stores the machine admin.</summary>
		/// <returns>The machine admin.</returns>
		static IsolatedStorageFile StoreMachineAdmin()
		{
			// Opens the store shared by all users on the machine for this assembly; like
			// StoreUserAdmin it returns null on failure instead of throwing.
			IsolatedStorageFile retFile = null;
			try
			{
				retFile = IsolatedStorageFile.GetStore( IsolatedStorageScope.Assembly | IsolatedStorageScope.Machine, null, null );
				if ( retFile == null )
				{
					String errMsg = string.Format( MachineNullMsg );
					QlmLicense.LogEvent( EventLogEntryType.Error, 110, EventNameMachine, errMsg );
				}
			}
			catch ( Exception ex )
			{
				String errMsg =  string.Format( MachineExcepMsg, ex.Message );
				QlmLicense.LogEvent( EventLogEntryType.Error, 115, EventNameMachine, errMsg );
			}
			return retFile;
		}

		/// <summary>
		/// Parses the store's assembly identity text as an XML element and reads its name and
		/// version attributes. The store is returned only when the lower-cased name starts with the
		/// key and the version differs from the executing assembly's version, so a store of the
		/// running version is left to StoreMachineAdmin. Parse errors are logged and give null.
		/// </summary>
		public static IsolatedStorageFile IsQlmStore( IsolatedStorageFile i )
		{
			String storeName, storeVersion, qlmAssemblyVersion;

			qlmAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			XmlTextReader r;

			try
			{
				r = new XmlTextReader( i.AssemblyIdentity.ToString(), XmlNodeType.Element, null );

				r.Read();
				if ( r.NodeType == XmlNodeType.Element )
				{
					r.MoveToAttribute( DOT_NET_ASSEMBLY_KEY );
					storeName = r.Value.ToLower();

					r.MoveToAttribute( DOT_NET_VERSION_KEY );
					storeVersion = r.Value;

					if ( storeName.StartsWith( DOT_NET_ASSEMBLY_QLM_KEY ) && storeVersion != qlmAssemblyVersion )
					{
						return i;
					}
				}
			}
			catch ( Exception ex )
			{
				QlmLicense.LogEvent( EventLogEntryType.Error, 70, EventSourceKey, ex.Message );
			}
			return null;
		}

		/// <summary>
		/// Reads the storage path through reflection on the store's runtime type, allowing
		/// non-public properties. If the property is absent, GetProperty returns null and the
		/// resulting exception reaches the caller. The finally block still disposes the store.
		/// </summary>
		public static String GetIsoStoragePath()
		{
			String path = String.Empty;
			IsolatedStorageFile store = IsolatedStorageFile.GetMachineStoreForDomain();
			try
			{
				path = store.GetType().GetProperty( StorageMemberKey, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public ).GetValue( store, null ).ToString();
			}
			finally
			{
				if ( null != store )
					( ( IDisposable )store ).Dispose();
			}
			return path;
		}

		/// <summary>
		/// Logs msg at information level under the given event ID.
		/// </summary>
		static void WriteToLog( String msg, Int32 eventID )
		{
			QlmLicense.LogEvent( EventLogEntryType.Information, eventID, EventSourceKey, msg );
		}

	}
}
