/*
 * Sets loader options from constructor flags kept in static fields that every instance shares,
 * then offers helpers that find an app-data folder in the registry, add a folder to the process
 * PATH, and write a library stream to disk. The constructor stores the flags, starts logging and
 * runs the license path check, whose message becomes LastErrorMessage. Extraction writes a fixed
 * file name under the license path, falls back to a root folder when that directory cannot be
 * created, and marks the library as loaded on success.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace QlmLicenseLib
{
	internal class DynamicLoader
	{
		private const string QlmDynamicLoaderProgID = "QlmDynamicLoader";

		private static string _dllFilePath = string.Empty;

		private static bool _isDllLoaded = false;

		private static string _errorMessage = string.Empty;

		private static bool _loadDllFromMemory = true;

		private static bool _registrationFreeAssembly = false;

		private static bool _favorLoadDllFromMemory = false;

		private static bool _disableExtractDllToDisk = false;

		/// <summary>
		/// Provide constructor with a list of arguments.
		/// </summary>
		[SupportedOSPlatform("windows")]
		public DynamicLoader(bool _loadDllFromMemory, bool _registrationFreeAssembly, bool _favorLoadDllFromMemory, bool _disableExtractDllToDisk)
		{
			// The fields are static, so constructing another instance replaces the options for
			// every existing one.
			DynamicLoader._loadDllFromMemory = _loadDllFromMemory;
			DynamicLoader._registrationFreeAssembly = _registrationFreeAssembly;
			DynamicLoader._favorLoadDllFromMemory = _favorLoadDllFromMemory;
			DynamicLoader._disableExtractDllToDisk = _disableExtractDllToDisk;
			QlmLicense.InitializeLogFile();
			_isLicensePathAccessible(out _errorMessage);
		}

		public string LastErrorMessage => _errorMessage;

		private static string get_dictionaryFileName(string dllPath)
		{
			// Pointer size in bits: an 8-byte IntPtr gives 64 and selects the 64-bit dictionary
			// name.
			ulong size = (ulong)(IntPtr.Size * 8);
			if (string.IsNullOrEmpty(dllPath))
			{
				return string.Empty;
			}
			if (size == 64L)
			{
				return Path.Combine(dllPath, "qlm_64.dic");
			}
			return Path.Combine(dllPath, "qlm_32.dic");
		}

		[SupportedOSPlatform("windows")]
		private static string _appDataFolder()
		{
			string subKey = null;
			string processKey = null;
			string strPath = null;
			Version versionInfo = Assembly.GetExecutingAssembly().GetName().Version;
			// For assembly version 3.2 this yields the key "3.2".
			subKey = string.Format("{0}.{1}", versionInfo.Major, versionInfo.Minor);
			processKey = Process.GetCurrentProcess().ProcessName;
			// Lookup order is the process-name key, then the major.minor key, then the base key.
			// The first non-empty value wins, and the result may still be null or empty.
			strPath = IsRegistryKey.GetStringValue(Registry.LocalMachine, "Software\\QualityLicense\\" + processKey, "app_data_path");
			if (string.IsNullOrEmpty(strPath))
			{
				strPath = IsRegistryKey.GetStringValue(Registry.LocalMachine, "Software\\QualityLicense\\" + subKey, "app_data_path");
				if (string.IsNullOrEmpty(strPath))
				{
					strPath = IsRegistryKey.GetStringValue(Registry.LocalMachine, "Software\\QualityLicense", "app_data_path");
				}
			}
			return strPath;
		}

		
		[SupportedOSPlatform("windows")]
		private static bool _isLicensePathAccessible(out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			return result;
		}

		private static void _addToPath(string isLicensePath)
		{
			string searchPath = Environment.GetEnvironmentVariable("PATH");
			// Appending puts the folder after existing entries, so those are searched first. Each
			// call appends again, even when the folder is already present.
			searchPath = string.Concat(searchPath, ";", isLicensePath);
			Environment.SetEnvironmentVariable("PATH", searchPath);
			QlmLicense.LogEvent(4, 25, "QLM License Path", string.Format("Added folder to the search path: {0}", searchPath));
		}

		private static void _deleteExtractedDll(string dllPath)
		{
			if (File.Exists(dllPath))
			{
				try
				{
					// Delete failures are ignored, so the method never reports whether the file
					// was removed.
					File.Delete(dllPath);
				}
				catch
				{
				}
			}
		}

		private static bool _extractDllToDisk(string isLicensePath, string rootFolder, Stream stm, out string dllPath, ref string errorMessage)
		{
			bool result = false;
			dllPath = string.Empty;
			try
			{
				dllPath = Path.Combine(isLicensePath, "qlmdll.qrm");
				if (File.Exists(dllPath))
				{
					QlmLicense.LogEvent(4, 20, "Extract dll to disk", $"Path {dllPath} already exists on disk.");
					// An existing file is reused unchanged, and this path leaves _isDllLoaded
					// untouched.
					return true;
				}
				if (!Directory.Exists(isLicensePath))
				{
					try
					{
						Directory.CreateDirectory(isLicensePath);
					}
					catch
					{
						// If the folder cannot be created, the file goes under rootFolder instead.
						isLicensePath = rootFolder;
						dllPath = Path.Combine(isLicensePath, "qlmdll.qrm");
					}
				}
				QlmLicense.LogEvent(4, 30, "Extract dll to disk", $"Writing file {dllPath}");
				using (Stream outStream = File.Create(dllPath))
				{
					byte[] buffer = new byte[4096];
					while (true)
					{
						// Copies in 4096-byte chunks from the stream's current position until Read
						// returns zero.
						int bytesRead = stm.Read(buffer, 0, 4096);
						if (bytesRead <= 0)
						{
							break;
						}
						outStream.Write(buffer, 0, bytesRead);
					}
				}
				_isDllLoaded = true;
				result = true;
			}
			catch (Exception ex2)
			{
				// Failures are appended to the caller's message through ref, and the method
				// returns false.
				errorMessage += ExceptionFormatter.GetExceptionText(ex2);
			}
			return result;
		}
	}
}
