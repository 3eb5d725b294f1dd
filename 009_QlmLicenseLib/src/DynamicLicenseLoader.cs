/*
 * Locates and prepares a native licensing library for the current process. It builds the
 * architecture-specific DLL path under a base folder, looks up that base folder in three
 * machine-wide registry keys, can append a folder to the process PATH, and can write the DLL from
 * a resource stream into a temporary folder. All state lives in static fields, so every instance
 * shares it and each construction overwrites the option flags. Construction runs
 * QlmLicense.CheckIfInterop and then sets the path that ResolvedPath reports. The finalizer
 * deletes the library file once the write-out step has marked it as embedded.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.Versioning;
using Microsoft.Win32;
using QlmLicenseLib;

internal class DynamicLicenseLoader
{
    /// <summary>
    /// Module name passed with every event this class logs.
    /// </summary>
    private const string LOG_MODULE = "QlmDynamicLoader";
    static string DLL_loadPath = string.Empty;
    /// <summary>
    /// Set by LoadFrom_EmbeddedResource after it writes the DLL out; the finalizer reads it to
    /// decide whether to delete the file at DLL_loadPath.
    /// </summary>
    static bool DLL_isEmbedded = false;
    static string DLL_loadFromPath = string.Empty;
    static bool LoadLibrary_on_demand = true;
    static bool LoadLibrary_attemptNetwork = false;
    static bool LoadLibrary_attemptEmbedded = false;
    static bool DoNotTryToLoadOnMac = false;

	/// <summary>
	/// The arguments are copied into static fields, so the most recently constructed instance
	/// decides the options for all instances. The interop check runs before the path lookup.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public DynamicLicenseLoader(bool LoadLibrary_on_demand, bool LoadLibrary_attemptNetwork, bool LoadLibrary_attemptEmbedded, bool DoNotTryToLoadOnMac)
    {
        DynamicLicenseLoader.LoadLibrary_on_demand = LoadLibrary_on_demand;
        DynamicLicenseLoader.LoadLibrary_attemptNetwork = LoadLibrary_attemptNetwork;
        DynamicLicenseLoader.LoadLibrary_attemptEmbedded = LoadLibrary_attemptEmbedded;
        DynamicLicenseLoader.DoNotTryToLoadOnMac = DoNotTryToLoadOnMac;
        QlmLicense.CheckIfInterop();
        LoadFrom_AppDataDirectory(out DLL_loadFromPath);
    }

	/***************************************/
    public string ResolvedPath
    {
        // Returns a static value, so every instance reports the same path.
        get { return DLL_loadFromPath; }
    }
    /***************************************/
    ~DynamicLicenseLoader()
    {
        // Runs on the finalizer thread at some time after the instance becomes unreachable; the
        // delete is best effort because TryDeleteEmbeddedLibrary swallows errors.
        if (DLL_isEmbedded)
            TryDeleteEmbeddedLibrary(DLL_loadPath);
    }
	/***************************************/
	private static string GetLibraryName(string path)
    {
        // Pointer size in bits: 8-byte pointers give 64 in a 64-bit process and 4-byte pointers
        // give 32.
        int ptrSize = IntPtr.Size * 8;
        
        // A null or empty base folder gives an empty result rather than a relative DLL path.
        if (string.IsNullOrEmpty(path))
        {
            return string.Empty;
        }

        // Any size other than 64 picks the x86 folder; for example, base "C:\Lib" in a 64-bit
        // process yields "C:\Lib\x64\IsLicense50.dll".
        string dllToLoad = (ptrSize == 64) ? "x64\\IsLicense50.dll" : "x86\\IsLicense50.dll";

        return Path.Combine(path, dllToLoad);
    }
    /***************************************/
    [SupportedOSPlatform("windows")]
	private static string GetConfiguredPath()
    {
        Version version = Assembly.GetExecutingAssembly().GetName().Version;
        string majorMinor = string.Format("{0}.{1}", version.Major, version.Minor);

        // ProcessName carries no ".exe" extension, so the first key is named after the bare
        // executable name.
        string exeName = Process.GetCurrentProcess().ProcessName;
        string regPath = "Software\\Bratelor\\Quick License Manager\\" + exeName;
        // First try to find the path set for this specific application
        string path = IsRegistryKey.GetStringValue(Registry.LocalMachine, regPath, "QlmPath");
        // Lookups run from most to least specific and stop at the first non-empty value. The
        // returned string is whatever the last lookup produced, so it can be empty when no key is
        // set.
        if (string.IsNullOrEmpty(path))
        {
            // This managed process is not specifically configured.
            // Try to find a configured QLM extension version.
            regPath = "Software\\Bratelor\\Quick License Manager\\" + majorMinor;
            path = IsRegistryKey.GetStringValue(Registry.LocalMachine, regPath, "QlmPath");
            if (string.IsNullOrEmpty(path))
            {
                // No QLM extension version configured. Try to find the default path.
                regPath = "Software\\Bratelor\\Quick License Manager";
                path = IsRegistryKey.GetStringValue(Registry.LocalMachine, regPath, "QlmPath");
            }
        }

        return path;
    }
	[SupportedOSPlatform("windows")]
	private static bool LoadFrom_AppDataDirectory(out string dllPath)
    {
        bool ok = false;

        dllPath = string.Empty;

        return ok;
    }
    /***************************************/
    private static void SetPathEnvVariable(string path)
    {
        // Changes the PATH of the current process only. Nothing is de-duplicated, so repeated
        // calls with the same folder add it again, and a null PATH yields a value that starts with
        // ";".
        string strValue = Environment.GetEnvironmentVariable("PATH");
        strValue = strValue + ";" + path;
        Environment.SetEnvironmentVariable("PATH", strValue);

        // Logs the whole resulting PATH, not just the added folder.
        QlmLicense.LogEvent(QlmLicense.EVENTLOG_INFORMATION_TYPE, 25, LOG_MODULE, string.Format("Set PATH env variable to {0}.", strValue));
    }
	/***************************************/
	private static void TryDeleteEmbeddedLibrary(string fileName)
    {
        // Errors such as a locked or in-use file are swallowed, and the file stays in place.
        if (File.Exists(fileName))
        {
            try
            {
                File.Delete(fileName);
            }
            catch { }
        }
    }
    /***************************************/
    private static bool LoadFrom_EmbeddedResource(string tempPath, string fallbackPath, Stream dllStream, out string path, ref string histErrorMsg)
    {
        // Writes the resource stream to IsLicense50.dll under tempPath and reports that file
        // through path. An existing file is reused as is, without reading the stream or setting
        // DLL_isEmbedded. Any exception makes the result false and appends its message to
        // histErrorMsg, which the caller carries across attempts.
        bool retVal = false;
        path = string.Empty;

        try
        {
            path = Path.Combine(tempPath, "IsLicense50.dll");
            if (File.Exists(path))
            {
                QlmLicense.LogEvent(QlmLicense.EVENTLOG_INFORMATION_TYPE, 20, LOG_MODULE, string.Format("Found {0}.", path));
                return true;
            }

            // If tempPath cannot be created, fallbackPath is used instead; the fallback folder
            // itself is neither created nor checked.
            if (!Directory.Exists(tempPath))
            {
                try
                {
                    Directory.CreateDirectory(tempPath);
                }
                catch
                {
                    tempPath = fallbackPath;
                    path = Path.Combine(tempPath, "IsLicense50.dll");
                }
            }           
            
            QlmLicense.LogEvent(QlmLicense.EVENTLOG_INFORMATION_TYPE, 30, LOG_MODULE, string.Format("Did not find {0}. Will try to load the embedded resource.", path));
            
            // Make a copy of the DLL in an accessible location
            using (Stream streamOut = File.Create(path))
            {
                // Copies in 4096-byte blocks until Read returns 0 at the end of the stream;
                // File.Create overwrites any file that appeared after the existence check above.
                byte[] buffer = new byte[4096];
                while (true)
                {
                    int bytesIn = dllStream.Read(buffer, 0, 4096);
                    if (bytesIn < 1)
                    {
                        break;
                    }
                    streamOut.Write(buffer, 0, bytesIn);
                }
            }

            // Set only after a complete write; the early return for an existing file leaves it
            // unchanged.
            DLL_isEmbedded = true;

            retVal = true;
        }
        catch (Exception ex)
        {
            // Messages are concatenated with no separator between them.
            histErrorMsg = histErrorMsg + ex.Message;
        }

        return retVal;
    }
}
