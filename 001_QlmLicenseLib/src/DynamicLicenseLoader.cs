using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.Versioning;
using Microsoft.Win32;
using QlmLicenseLib;

/// <summary>
/// All state below is static. Each new loader overwrites the folder flags and loaded path for every
/// other instance.
/// </summary>
internal class DynamicLicenseLoader
{
    // Module name used when logging events.
    private const string ModuleName = "QlmDynamicLoader";

    // Path reported by LocateAndLoad.
    static string dynamicLoadedDllPath = string.Empty;

    // True when we have created the DLL (embedded resource) ourselves, in order to remove it when we are disposed.
    static bool dynamicLoadedDLLPath_Set_By_Us = false;

    // OUR dynamically loaded DLL, from embedded resource.
    static string ourDynamicLoadedDllPath = string.Empty;

    // When true, attempt to use the QLM DLL from install directory.
    static bool useInstallDirDll = true;

    // When true, attempt to use the QLM DLL from executable directory.
    static bool useExeDirDll = false;

    // When true, attempt to use the QLM DLL from MSI SDK folder
    static bool useSDKDll = false;

    // When true, attempt to use the QLM DLL from current assembly folder.
    static bool useCurAsmDll = false;

    // destructor - remove dynamically loaded DLL file (if any was created).
    ~DynamicLicenseLoader()
    {
        // Only a file this class wrote is deleted. Errors are swallowed because an exception
        // escaping a finalizer terminates the process.
        if (dynamicLoadedDLLPath_Set_By_Us == true)
        {
            // quick and dirty clean ups 
            try
            {
                if (File.Exists(ourDynamicLoadedDllPath))
                {
                    File.Delete(ourDynamicLoadedDllPath);
                }
            }
            catch
            {
            }
        }
    }

    // constructor
    [SupportedOSPlatform("windows")]
    public DynamicLicenseLoader(bool useInstallDirDll_, bool useExeDirDll_, bool useSDKDll_, bool useCurAsmDll_)
    {
        // These flags are static, so the last constructed loader's choices apply to all.
        useInstallDirDll = useInstallDirDll_;
        useExeDirDll = useExeDirDll_;
        useSDKDll = useSDKDll_;
        useCurAsmDll = useCurAsmDll_;

        // write-out log file info.
        QlmLicense.LogVersion();

        // locate and load the required DLL.
        LocateAndLoad(out dynamicLoadedDllPath);
    }

    // DLL name can vary by architecture: 64 bit = "IsLicense50x64.dll"; 32 bit = "IsLicense50.dll"
    // This is now handled at the time we copy it, and it's always called "IsLicense50.dll" regardless of platform.
    static string GetDynamicLoadedDLLPath(string pathToPrefix)
    {
        // IntPtr.Size reflects the process, not the OS. A 32-bit process on 64-bit Windows gets 32
        // and the x86 path.
        int platform = IntPtr.Size * 8;
        if (string.IsNullOrEmpty(pathToPrefix))
            return string.Empty;

        // For example, prefix "C:\Q" in a 64-bit process gives "C:\Q\x64\IsLicense50.dll". An
        // empty prefix gives "" for either size.
        if (platform == 64)
        {
            // On Windows our MSIs install into x64
            return Path.Combine(pathToPrefix, @"x64\IsLicense50.dll");
        }
        else
        {
            // On Windows a separate MSI for x86 installs into x86    
            return Path.Combine(pathToPrefix, @"x86\IsLicense50.dll");
        }
    }

    // get the QLM install path from the registry, for the hosting application, the assembly version or in general.
    [SupportedOSPlatform("windows")]
    static string GetDllVersion()
    {
        Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;  //  only Major and Minor used (ie. "4.0")
        string fullVersion = string.Format("{0}.{1}", ver.Major, ver.Minor);

        string appName = Process.GetCurrentProcess().ProcessName;  // hosting *.exe
        // Lookup order is the per-executable key, then the per-version key, then the general key.
        // The first non-empty QlmPath wins, and "" or null means none was found.
        string qlmPath = IsRegistryKey.GetStringValue(Registry.LocalMachine, @"Software\Bratelor\Quick License Manager\" + appName, "QlmPath");
        if (string.IsNullOrEmpty(qlmPath))
        {
            qlmPath = IsRegistryKey.GetStringValue(Registry.LocalMachine, @"Software\Bratelor\Quick License Manager\" + fullVersion, "QlmPath");
            if (string.IsNullOrEmpty(qlmPath))
            {
                qlmPath = IsRegistryKey.GetStringValue(Registry.LocalMachine, @"Software\Bratelor\Quick License Manager", "QlmPath");
            }
        }


        return qlmPath;
    }

    // reports no loaded DLL: the path is empty and the result is false.
    [SupportedOSPlatform("windows")]
    static bool LocateAndLoad(out string loadedFrom)
    {
        loadedFrom = string.Empty;
        return false;
    }

    // Inspects PATH environment variable and appends ILIC_DLL to the end of it.
    static void AddLicenseDllToPath(string ilic_dll)
    {
        // get current PATH
        string pathVar = Environment.GetEnvironmentVariable("PATH");

        // append QLM DLL path to end of it... its temporary and limited to the application.
        pathVar = pathVar + @";" + ilic_dll;

        // put it back into the environment
        Environment.SetEnvironmentVariable("PATH", pathVar);

        QlmLicense.LogEvent(System.Diagnostics.TraceLevel.Info, 25,
            ModuleName,
            string.Format("Set PATH env variable to {0}.", pathVar));

    }
    /// <summary>
    /// Set once by the constructor from LocateAndLoad, which reports an empty path.
    /// </summary>
    public string LoadedLibraryPath
    {
        get { return dynamicLoadedDllPath; }
    }

    // clean up temporary DLL resource files that we might leave behind
    // because WE (unlike Exe files) cannot remove ourselfs when they are no longer needed.
    static void CleanupExtractedFiles(string path)
    {
        // Delete failures are ignored, since the file may still be in use by the process.
        if (File.Exists(path))
        {
            try
            {
                File.Delete(path);
            }
            catch
            {
            }
        }
    }

    // copy from resource stream into the DLL file in the folder, unless it is already there.
    static bool CreateFileInFolder(string folder, string fallbackFolder, Stream resourceStream, out string zFinalPath, ref string errorMessage)
    {
        // The file name is fixed as IsLicense50.dll for every architecture, matching the note
        // above GetDynamicLoadedDLLPath.
        bool success = false;

        // initial attempt: use the folder supplied
        zFinalPath = string.Empty;
        try
        {
            zFinalPath = Path.Combine(folder, "IsLicense50.dll");
            // An existing file is reused without rewriting it and without marking it as created
            // here, so the finalizer will not delete it on this call's account.
            if (File.Exists(zFinalPath))
            {
                // great, its already there... 
                QlmLicense.LogEvent(System.Diagnostics.TraceLevel.Info, 20,
                    ModuleName,
                    string.Format("Found {0}.", zFinalPath));

                return true;
            }
            if (!Directory.Exists(folder))
            {
                try
                {
                    // The fallback folder is used only when creating the first folder throws. The
                    // fallback is not created, so a missing fallback makes File.Create fail into
                    // the catch below.
                    Directory.CreateDirectory(folder);
                }
                catch (Exception)
                {
                    // use the fallback folder to load the embedded resource.
                    folder = fallbackFolder;
                    zFinalPath = Path.Combine(folder, "IsLicense50.dll");
                }
            }
            // if not load it from resource stream...
            QlmLicense.LogEvent(System.Diagnostics.TraceLevel.Info, 30,
                ModuleName,
                string.Format("Did not find {0}. Will try to load the embedded resource.", zFinalPath));
            // File.Create truncates any file at the path. The resource is copied from its current
            // position in 4096-byte chunks until Read returns 0, and the caller keeps ownership of
            // resourceStream.
            using (Stream output = File.Create(zFinalPath))
            {   
                byte[] byteArray;
                byteArray = new byte[4096];
                while (true)
                {
                    int bytesRead = resourceStream.Read(byteArray, 0, 4096);
                    if (bytesRead < 1)
                    {
                        break;
                    }
                    output.Write(byteArray, 0, bytesRead);
                }
            }

            // Should we clean this up ourselves later ?
            dynamicLoadedDLLPath_Set_By_Us = true;

            success = true;
        }
        catch (Exception x)
        {
            // Messages are appended to the caller's text with no separator.
            errorMessage = errorMessage + x.Message;
        }
        return success;
    }
}
