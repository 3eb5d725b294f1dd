/*
 * Stores, reads and deletes UTF-8 text files in a per-application folder that GetFolderPathEx
 * works out. A fully qualified folder is used as given; any other folder name becomes one
 * flattened subfolder of the common application data folder. When that folder can't be used,
 * GetCommonFolderPath falls back to the user profile, then to local application data. ReadData,
 * WriteData and ClearData each resolve the folder first and then act on one file in it, and only
 * WriteData and ClearData ask for a missing folder to be created. When IsAdministrator returns
 * true, the current Windows account gets an allow rule on the folder and on each file that is
 * written.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace QlmLicenseLib;

/// <summary>
/// Common file storage.
/// </summary>
public class IsCommonStore
{
	/// <summary>
	/// Source name passed to every VelsaTo.Log call in this class.
	/// </summary>
	private const string BaseClassName = "IsCommonStore";

	/// <summary>
	/// Reads file content.
	/// </summary>
	public static string ReadData( string folder, string filename )
	{
		// Stays empty when the file is missing or the read throws, which is the same result an
		// empty file gives.
		var data = string.Empty;
		var errorMessage = string.Empty;

		// The folder is resolved with createIfMissing false, so reading never creates it.
		var fullPath = Path.Combine( GetFolderPathEx( folder, false, ref errorMessage ), filename );

		try
		{
			if ( File.Exists( fullPath ) )
			{
				var result = File.ReadAllText( fullPath, Encoding.UTF8 );

				// Only the length of the text is logged, not its content.
				VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 90, BaseClassName, $"cacheFile information. CacheFilefullPath='{fullPath}' ResultLength='{result.Length}'" );
				data = result;
			}
			else
				VelsaTo.Log( VelsaTo.EventLogEntryType.Warning, 95, BaseClassName, $"file does not exist? fullPath='{fullPath}'" );
		}
		catch ( Exception exn )
		{
			VelsaTo.Log( VelsaTo.EventLogEntryType.Error, 5, BaseClassName, $"{exn}" );
		}

		return data;
	}

	/// <summary>
	/// Saves file content.
	/// </summary>
	public static bool WriteData( string folder, string filename, string data, out string errorMessage )
	{
		// attempt to create the folder
		var result = false;
		// errorMessage is a running trace, not only a list of errors: it gets the folder and
		// filename, the resolver's messages and both progress messages, so it is not empty even
		// when the write succeeds.
		errorMessage = string.Empty;

		try
		{
			errorMessage += $"folder='{folder}' filename='{filename}'\n";

			var s = string.Empty;
			// The folder is created if it is missing, and the resolver's messages come back in s
			// so they can be appended.
			var folderPath = GetFolderPathEx( folder, true, ref s );
			errorMessage += s;

			var fullPath = Path.Combine( folderPath, filename );

			var msg = $"WriteData writes data to fullPath='{fullPath}'";
			VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 85, BaseClassName, msg );
			errorMessage += msg;

			try
			{
				File.WriteAllText( fullPath, data, Encoding.UTF8 );

				msg = $"WriteData wrote data to fullPath='{fullPath}'";
				VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 86, BaseClassName, msg );
				errorMessage += msg;

				// Grant access rights on the file:
				if ( AdminChecker.IsAdministrator() )
				{
					try
					{
						// The file-level SetAccessControl rethrows after logging, which is what
						// lets this catch block retry with the narrower Modify right.
						SetAccessControl( fullPath, GetDefaultIdentity(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
							FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions |
							FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage );
					}
					catch ( Exception exn1 )
					{
						VelsaTo.Log( VelsaTo.EventLogEntryType.Error, 11, BaseClassName, $"{exn1}" );

						errorMessage += $"{exn1}";
						// An exception of this retry is only added to errorMessage, because the file
						// was already written.
						try { SetAccessControl( fullPath, GetDefaultIdentity(), FileSystemRights.Modify, AccessControlType.Allow, ref errorMessage ); }
						catch ( Exception exn2 ) { errorMessage += $"{exn2}"; }
					}
				}

				// Reached once WriteAllText succeeds, even if both rights grants failed, because
				// those exceptions are caught inside.
				result = true;
			}
			catch ( Exception exn )
			{
				errorMessage += $"{exn}";
				VelsaTo.Log( VelsaTo.EventLogEntryType.Error, 10, BaseClassName, $"{exn}" );
			}
		}
		catch ( Exception exn )
		{
			errorMessage += $"{exn}";
		}

		return result;
	}

	/// <summary>
	/// Clears file content
	/// </summary>
	public static bool ClearData( string folder, string filename, out string errorMessage )
	{
		var result = false;
		errorMessage = string.Empty;
		// createIfMissing is true here, so clearing a file can create its folder.
		var folderPath = GetFolderPathEx( folder, true, ref errorMessage );
		var fullPath = Path.Combine( folderPath, filename );

		try
		{
			// File.Delete does not throw when the file is absent, so result is also true in that
			// case.
			File.Delete( fullPath );
			result = true;
		}
		catch ( Exception exn )
		{
			// Assignment replaces anything the resolver already put in errorMessage, instead of
			// appending to it.
			errorMessage = $"{exn}";
			VelsaTo.Log( VelsaTo.EventLogEntryType.Error, 25, BaseClassName, $"{exn}" );
		}

		return result;
	}


	/// <summary>
	/// The directory overload only logs and appends its exceptions. The file overload at 155 also
	/// rethrows them, so its callers must catch.
	/// </summary>
	private static void SetAccessControl( DirectoryInfo directoryInfo, IdentityReference account, FileSystemRights rights, AccessControlType controlType, ref string errorMesesage )
	{
		try
		{
			var objAccessControl = directoryInfo.GetAccessControl();
			objAccessControl.AddAccessRule( new FileSystemAccessRule( account, rights, controlType ) );
			directoryInfo.SetAccessControl( objAccessControl );
		}
		catch ( Exception exn )
		{
			errorMesesage += $"{exn}";
			VelsaTo.Log( VelsaTo.EventLogEntryType.Error, 15, BaseClassName, $"{exn}" );
		}
	}

	private static void SetAccessControl( string fileName, IdentityReference account, FileSystemRights rights, AccessControlType controlType, ref string errorMesesage )
	{
		try
		{
			var fileInfo = new FileInfo( fileName );
			var objAccessControl = fileInfo.GetAccessControl();
			objAccessControl.AddAccessRule( new FileSystemAccessRule( account, rights, controlType ) );
			fileInfo.SetAccessControl( objAccessControl );
		}
		catch ( Exception exn )
		{
			errorMesesage += $"{exn}";
			VelsaTo.Log( VelsaTo.EventLogEntryType.Error, 20, BaseClassName, $"{exn}" );
			throw;
		}
	}

	/// <summary>
	/// Builds the rule's account from the name of the Windows identity the process runs as.
	/// </summary>
	private static IdentityReference GetDefaultIdentity() => new NTAccount( WindowsIdentity.GetCurrent().Name );

	// Note: folder is a sub folder under Environment.SpecialFolder.CommonApplicationData unless it is a fully qualified path
	private static string GetFolderPathEx( string folder, bool createIfMissing, ref string errorMessage )
	{
		DirectoryInfo? directoryInfo = null;
		var result = string.Empty;

		// A fully qualified folder is used as is, with no flattening and no fallback base path.
		if ( Path.IsPathFullyQualified( folder ) )
		{
			result = folder;
		}
		else
		{
			var hack = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData );

			if ( Directory.Exists( hack ) )
				VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 71, BaseClassName, $"CommonApplicationData path='{hack}'" );
			else
				VelsaTo.Log( VelsaTo.EventLogEntryType.Warning, 72, BaseClassName, $"Environment.GetFolderPath return nil-string? error? @@1! Possibly the client machine is not setup correctly? CommonApplicationData path='{hack}'. Continue..." );

			// Each directory separator is replaced by '_', so the folder is always a single level.
			// For example, "App\Data" on Windows becomes "App_Data" under CommonApplicationData.
			result = Path.Combine( hack, folder.Replace( Path.DirectorySeparatorChar, '_' ) );
		}

		if ( !Directory.Exists( result ) )
		{
			VelsaTo.Log( VelsaTo.EventLogEntryType.Warning, 75, BaseClassName, $"folderPath='{result}'" );

			if ( createIfMissing )
			{
				try
				{
					// If creation throws, directoryInfo stays null, so the rights grant below is
					// skipped for the fallback folder.
					directoryInfo = Directory.CreateDirectory( result );
				}
				catch
				{
					// GetCommonFolderPath is called with createIfMissing true, so it tries to
					// create the fallback folder itself.
					result = GetCommonFolderPath( folder, createIfMissing, ref errorMessage );
				}

				if ( AdminChecker.IsAdministrator() )
				{
					if ( directoryInfo != null )
						SetAccessControl( directoryInfo, GetDefaultIdentity(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
							FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions |
							FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage );
				}
			}
			else
			{
				// On the read path the fallback replaces result only if it already exists.
				// Otherwise the missing primary path is returned and the caller finds no file
				// there.
				var commonFolderPath = GetCommonFolderPath( folder, createIfMissing, ref errorMessage );
				if ( Directory.Exists( commonFolderPath ) )
					result = commonFolderPath;
			}
		}
		else
		{
			// An existing folder gets the rights grant again on every call that runs as an
			// administrator.
			var directoryInfo1 = new DirectoryInfo( result );
			VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 80, BaseClassName, $"Path to App-Specific-Folder '{result}' exists!" );

			if ( AdminChecker.IsAdministrator() )
			{
				VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 82, BaseClassName, $"Granting access rights on App-Specific-Folder '{result}'" );
				SetAccessControl( directoryInfo1, GetDefaultIdentity(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
					FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions |
					FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage );
			}
		}

		return result;
	}

	/// <summary>
	/// Utility to check if a directory can be written to, by attempting to create a (temporary) file in that folder.
	/// Returns a Boolean value reflecting the writeability of the folder.
	/// </summary>
	public bool IsDirectoryWritable( string dirPath, bool throwIfFails = false )
	{
		try
		{
			// Buffer size 1 and DeleteOnClose make the probe file disappear when fs is disposed at
			// the end of the using scope.
			using var fs = File.Create( Path.Combine( dirPath, Path.GetRandomFileName() ), 1, FileOptions.DeleteOnClose );
			return true;
		}
		catch
		{
			// The original exception is rethrown with its stack trace intact.
			if ( throwIfFails ) throw;
			return false;
		}
	}

	// Note: appFolder is a sub folder under Environment.SpecialFolder.UserProfile, or else under Environment.SpecialFolder.LocalApplicationData
	private static string GetCommonFolderPath( string appFolder, bool createIfMissing, ref string errorMessage )
	{
		// The user profile is tried first. When appFolder is empty, the profile folder itself is
		// checked and returned.
		var result = Environment.GetFolderPath( Environment.SpecialFolder.UserProfile );
		if ( !string.IsNullOrEmpty( appFolder ) )
			result = Path.Combine( result, appFolder.Replace( Path.DirectorySeparatorChar, '_' ) );

		if ( !Directory.Exists( result ) )
		{
			VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 40, BaseClassName, $"Client machine is missing UserProfile this is a necessary machine configuration for this feature to work correctly. Missing path='{result}'" );

			// The profile subfolder does not exist, so resolution restarts from local application
			// data, which has no appFolder joined to it yet.
			result = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData );

			if ( string.IsNullOrEmpty( result ) )
			{
				if ( !OperatingSystem.IsWindows() )
				{
					// general linux
					result = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify );

					if ( string.IsNullOrEmpty( result ) )
					{
						// Fixed last-resort base path, used when no special folder resolves.
						result = Path.Combine( "/var/opt/qtest-manager", "common" );
						VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 43, BaseClassName, $"folder path='{result}'" );
					}
					else
					{
						VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 44, BaseClassName, $"folder path='{result}'" );
					}
				}
			}

			if ( !string.IsNullOrEmpty( result ) )
			{
				VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 41, BaseClassName, $"folder path='{result}'" );
				result = Path.Combine( result, appFolder.Replace( Path.DirectorySeparatorChar, '_' ) );
			}
			else
				VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 42, BaseClassName, "folder path is nil/empty string!" );
		}
		else
		{
			VelsaTo.Log( VelsaTo.EventLogEntryType.Information, 35, BaseClassName, $"folder path='{result}'" );
		}

		if ( createIfMissing )
		{
			// A creation failure is logged and appended, and the path is still returned, so
			// callers may get a folder that does not exist.
			try
			{
				Directory.CreateDirectory( result );
			}
			catch ( Exception exn )
			{
				VelsaTo.Log( VelsaTo.EventLogEntryType.Error, 65, BaseClassName, $"path='{result}' igoring exn='{exn}'\nproceed to 'return result;'" );
				errorMessage += $"{exn}";
			}
		}

		return result;
	}

	/// <summary>
	/// Applies the same separator-to-underscore flattening that the resolvers perform inline.
	/// </summary>
	private static string JoinPaths( string path1, string path2 ) => Path.Combine( path1, path2.Replace( Path.DirectorySeparatorChar, '_' ) );
}
