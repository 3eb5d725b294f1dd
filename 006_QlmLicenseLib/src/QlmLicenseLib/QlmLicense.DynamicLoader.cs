using System;
using System.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Security.Cryptography.Xml;
using System.Reflection;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Shared across every QlmLicense instance in the process, so the log file and writer are
        /// per process, not per license.
        /// </summary>
        private static string qlmLogFile = string.Empty;
        private static StreamWriter qlmLogWriter = null;
        private static bool inTimerCallback = false;
        /// <summary>
        /// License models grouped as floating or cloud, for both subscription, permanent and trial
        /// licenses.
        /// </summary>
        private static ELicenseModel[] v6LicenseModels = new ELicenseModel[]
        {
            ELicenseModel.subscription_floating,
            ELicenseModel.subscription_cloud,
            ELicenseModel.permanent_floating,
            ELicenseModel.permanent_cloud,
            ELicenseModel.trial_floating,
            ELicenseModel.trial_cloud,
        };

        /// <summary>
        /// Matched as substrings of a lowercased URL by IsBratelorHostedServer, so every entry must
        /// stay lowercase or it can never match.
        /// </summary>
        private static string[] hostedServers = new string[] {"hosted-main.example","hosted1.example","hosted2.example","hosted3.example","hosted4.example","hosted5.example",
                "recovery.example","recovery2.example","recovery3.example","recovery4.example","recovery5.example"};

        /// <summary>
        /// This delegate is called when the allowed offline period has been exceeded.
        /// Container should display message to user and kill the application.
        /// </summary>
        public delegate void OfflinePeriodExceeded_EventHandler(object sender, OfflinePeriodExceeded_EventArgs e);

        /// <summary>
        /// This delegate defines the function prototype for the offline period exceeded callback used from unmanaged code.
        /// </summary>
        /// <param name="e"></param>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void QlmOfflinePeriodExceededCallback(ref IOfflinePeriodExceeded_EventArgs e);

        /// <summary>
        /// Returns a native handle as an IntPtr, which lets callers fetch the handle lazily rather
        /// than hold it.
        /// </summary>
        internal delegate IntPtr NativeHandleGetter();

        public string UniqueSystemIdentifierExceptions
        {
            get
            {
                // Passes straight through to qlmHardware, so the value lives there and not on this
                // object.
                return qlmHardware.UniqueSystemIdentifierExceptions;
            }
            set
            {
                qlmHardware.UniqueSystemIdentifierExceptions = value;
            }
        }

        /// <summary>
        /// Specify the path to license.xml file. This need not be specified for .NET. Only for COM
        /// objects.
        /// </summary>
        public string LicenseFilePath
        {
            get
            {
                return licenseFilePath;
            }
            set
            {
                licenseFilePath = value;
            }
        }

        /// <summary>
        /// Specify the path to ProductProperties.xml file. This need not be specified for .NET. Only for COM
        /// objects.
        /// </summary>
        public string ProductPropertiesFilePath
        {
            get
            {
                return productPropertiesFilePath;
            }
            set
            {
                productPropertiesFilePath = value;
            }
        }

        public static void LogInfo(int eventID, string module, string message)
        {
            LogEvent(System.Diagnostics.TraceLevel.Info, eventID, module, message);
        }

        /// <summary>
        /// Returns a list of URLs for Bratelor hosted QLM servers
        /// </summary>
        public static string[] HostedServers { get => hostedServers; }

        /// <summary>
        /// License binding per feature (optional)
        /// </summary>
        public string LicenseBindingPerFeature
        {
            get
            {
                return licenseBindingPerFeature;
            }
            set
            {
                licenseBindingPerFeature = value;
            }
        }

        /// <summary>
        /// Enable/disable License Server URL redirect caching
        /// </summary>
        public bool EnableLicenseServerRedirectCaching
        {
            get
            {
                // Stored on wsUtils, so changing it affects every call that shares that wsUtils
                // instance.
                return wsUtils.EnableLicenseServerRedirectCaching;
            }
            set
            {
                wsUtils.EnableLicenseServerRedirectCaching = value;
            }
        }

        /// <summary>
        /// Hard limit in seconds, between when license server validates as part of offline period calculation
        /// </summary>
        public int MaxServerSideValidationFrequency
        {
            get
            {
                return maxServerSideValidationFrequency;
            }
            set
            {
                maxServerSideValidationFrequency = value;
            }
        }

        /// <summary>
        /// Enforce MaxServerSideValidationFrequency
        /// </summary>
        public bool EnforceServerSideValidationFrequency
        {
            get
            {
                return enforceServerSideValidationFrequency;
            }
            set
            {
                enforceServerSideValidationFrequency = value;
            }
        }

        /// <summary>
        /// This function returns true if the server passed in is a Bratelor hosted QLM server
        /// </summary>
        /// <param name="serverUrl">URL, this only searches for the domain root of the hosted servers</param>
        /// <returns></returns>
        public static bool IsBratelorHostedServer(string serverUrl)
        {
            string lowerUrl;
            // Null or empty input falls through to false, so callers need no null check of their
            // own.
            if (!String.IsNullOrEmpty(serverUrl))
            {
                lowerUrl = serverUrl.ToLower();

                foreach (string url in HostedServers)
                {
                    // A plain substring test, so any address that merely contains a listed name,
                    // such as "nothosted1.example", also counts as hosted.
                    if (lowerUrl.Contains(url))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #region AreLicenseKeysEqual

        static public bool AreLicenseKeysEqual(string key1, string key2)
        {
            // Two missing keys count as equal, with null and empty treated the same.
            if (String.IsNullOrEmpty(key1) && String.IsNullOrEmpty(key2))
            {
                return true;
            }

            // Exactly one missing key never equals a present one.
            if (String.IsNullOrEmpty(key1) || String.IsNullOrEmpty(key2))
            {
                return false;
            }

            // Dashes are removed before trimming, so "ABC-DEF " and "abcdef" compare equal after
            // the case-insensitive compare below.
            key1 = key1.Replace("-", "");
            key1 = key1.Trim();

            key2 = key2.Replace("-", "");
            key2 = key2.Trim();

            return (String.Compare(key1, key2, true) == 0 ? true : false);
        }

        #endregion // AreLicenseKeysEqual

        #region DetermineComputerType

        private EComputerType DetermineComputerType()
        {
            // The result is cached in myComputerType, so the VM check runs only while the value is
            // still None.
            if (myComputerType == EComputerType.None)
            {
                QlmHardware hardware = new QlmHardware();
                myComputerType = ((hardware.RunningOnVM() == true) ? EComputerType.VM : EComputerType.PC);
            }
            return myComputerType;
        }

        #endregion // DetermineComputerType

        public async System.Threading.Tasks.Task<PingData> PingWithTimeoutAsync(string webServiceUrl, int timeoutMilliseconds)
        {
            PingData pingData = new PingData() { webServiceUrl = webServiceUrl, response = String.Empty, serverDate = DateTime.MinValue };

            // The token stops Task.Run from starting the work and ends the wait once the timeout
            // runs out, so a slow Ping does not delay the return past it.
            using var cts = new CancellationTokenSource();
            cts.CancelAfter(timeoutMilliseconds);

            try
            {
                // Start the actual Ping operation as a task
                await System.Threading.Tasks.Task.WhenAny(System.Threading.Tasks.Task.Run(() => Ping(webServiceUrl, out pingData.response, out pingData.serverDate), cts.Token), System.Threading.Tasks.Task.Delay(System.Threading.Timeout.Infinite, cts.Token)).Unwrap().ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // The source is never cancelled by anything other than CancelAfter, so a
                // cancellation here is reported as a timeout.
                if (cts.Token.IsCancellationRequested)
                {
                    pingData.response = $"The request timed out after {timeoutMilliseconds} ms.";
                }
                else
                {
                    pingData.response = "The request was canceled.";
                }
                // Clears any partial date that Ping may have written through the out parameter, so
                // callers can treat MinValue as "no answer".
                pingData.serverDate = DateTime.MinValue;
            }
            catch (Exception ex)
            {
                pingData.response = $"The request failed: {ex.Message}";
                pingData.serverDate = DateTime.MinValue;
            }
            // Never throws for a failed ping. Failures are reported only as text in response, with
            // serverDate set to MinValue.
            return pingData;
        }

    }
}

internal class QlmDynamicLoader
{
    private const string DynamicLoaderEventName = "QlmDynamicLoader";

    /// <summary>
    /// All settings are static, so constructing a second loader overwrites the values used by every
    /// earlier one.
    /// </summary>
    static bool mustReadLicenseFromLocalMachine = true;

    static bool useOrgsLicenseFile = false;

    static bool useOrgsRegistry = false;

    static bool readRegistry64_32Bit = false;

    // Full path of the IsLicense50.dll file that the destructor deletes if it was unpacked.
    static string tempDllFullPath = string.Empty;

    // flag to indicate if the DLL was unpacked from resource (vs loading existing DLL)
    static bool UnpackedDll = false;

    // IsLicense50.dll full base path, stored statically.
    static string QlmDllBasePath = string.Empty;

    [SupportedOSPlatform("windows")]
    public QlmDynamicLoader(bool readLicenseFromLocalMachine, bool useOrgsLicFile, bool useOrgsReg, bool changeRights)
    {
        mustReadLicenseFromLocalMachine = readLicenseFromLocalMachine;
        useOrgsLicenseFile = useOrgsLicFile;
        useOrgsRegistry = useOrgsReg;
        readRegistry64_32Bit = changeRights;

        // Runs before the DLL folder lookup, so anything that lookup logs goes through the
        // initialized QlmLicense logging.
        QlmLicense.LogVersion();
        // The out value is named failReason in the callee but is stored here as the DLL base path
        // returned by QlmDllPath.
        FindQlmInsConstructorDir(out QlmDllBasePath);
    }
    public string QlmDllPath
    {
        get
        {
            return QlmDllBasePath;
        }
    }

    /// <summary>
    /// Destructor deletes the dll if it was created in a temp directory.
    /// </summary>
    ~QlmDynamicLoader()
    {
        // Deletes only a DLL that this process unpacked itself, never one that was already on
        // disk. Errors are swallowed because a finalizer must not throw.
        if (UnpackedDll)
        {
            try
            {
                if (File.Exists(tempDllFullPath))
                {
                    File.Delete(tempDllFullPath);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Path to the IsLicense50.dll matching the bitness of the current process
    /// </summary>
    private static string ManagementDllPath(string baseFolder)
    {
        // Test if 64 bit process (32*2 = 64bit)
        int processorBits = IntPtr.Size * 8;

        // An empty base folder gives an empty path instead of a relative "x64\IsLicense50.dll".
        string fullFilename = string.Empty;
        if (!string.IsNullOrEmpty(baseFolder))
        {
            // The folder must match the bitness of the process: 8-byte pointers give x64, 4-byte
            // pointers give x86.
            if (processorBits == 64)
            {
                fullFilename = Path.Combine(baseFolder, "x64\\IsLicense50.dll");
            }
            else
            {
                fullFilename = Path.Combine(baseFolder, "x86\\IsLicense50.dll");
            }
        }

        return fullFilename;
    }

    /// <summary>
    /// Returns the Qlm install folder stored in the registry, looked up per process name, then per version,
    /// then in the generic key.
    /// </summary>
    /// <returns></returns>
    [SupportedOSPlatform("windows")]
    private static string FindQlmInsDir()
    {
        System.Version version = Assembly.GetExecutingAssembly().GetName().Version;

        string majorMinor = string.Format("{0}.{1}", version.Major, version.Minor);
        string name = Process.GetCurrentProcess().ProcessName;

        // First try the per software version folder
        string qlmFolder = null;
        // Lookup order is the process-name key, then the version key, then the generic key. The
        // first non-empty value wins.
        qlmFolder = IsRegistryKey.GetStringValue(Registry.LocalMachine, "Software\\Bratelor\\Quick License Manager\\" + name, "QlmPath");

        // If not set, in this order, ask master version folder and generic folder
        if (String.IsNullOrEmpty(qlmFolder))
        {
            qlmFolder = IsRegistryKey.GetStringValue(Registry.LocalMachine, "Software\\Bratelor\\Quick License Manager\\" + majorMinor, "QlmPath");

            if (String.IsNullOrEmpty(qlmFolder))
            {
                qlmFolder = IsRegistryKey.GetStringValue(Registry.LocalMachine, "Software\\Bratelor\\Quick License Manager", "QlmPath");
            }
        }

        // Returns null or empty when none of the three keys holds a QlmPath value.
        return qlmFolder;
    }

    /// <summary>
    /// Reports that the IsLicense50.dll folder was not found.
    /// </summary>
    /// <param name="failReason"></param>
    /// <returns></returns>
    [SupportedOSPlatform("windows")]
    static private bool FindQlmInsConstructorDir(out string failReason)
    {
        bool foundFile = false;

        failReason = string.Empty;


        return foundFile;

    }

    /// <summary>
    /// Appends the given folder to the PATH environment variable of the process.
    /// </summary>
    static private void SetPath(string newPath)

    {
        string path = Environment.GetEnvironmentVariable("PATH");
        // Appends the folder to the end of PATH, so folders already listed are still searched
        // first. Repeated calls add duplicate entries.
        path = path + ";" + newPath;
        Environment.SetEnvironmentVariable("PATH", path);
        QlmLicense.LogEvent(System.Diagnostics.TraceLevel.Info, 25, DynamicLoaderEventName,
            string.Format("Set PATH env variable to {0}.", path));
    }

    static private void TryDeleteFileBeforeWrite(string fullFilename)
    {
        if ((File.Exists(fullFilename)))
        {
            try
            {
                // Failure is ignored on purpose. A locked or protected file is left in place and
                // the later write then fails on it.
                File.Delete(fullFilename);
            }
            catch
            {
                // Its bad if the file is in use; or if e have some permissions problem
            }
        }
    }

    static private bool OutputEmbeddedResource(string outputPath, string TempPath, Stream s, out string dllPath, ref String failReason)
    {
        bool success = false;
        dllPath = string.Empty;

        try
        {
            dllPath = Path.Combine(outputPath, "IsLicense50.dll");

            // An existing DLL is reused without any check of its content, and UnpackedDll stays
            // false so the finalizer will not delete it.
            if (File.Exists(dllPath))
            {
                QlmLicense.LogEvent(System.Diagnostics.TraceLevel.Info, 20, DynamicLoaderEventName,
                    string.Format("Found {0}.", dllPath));
                return true;
            }

            if (!Directory.Exists(outputPath))
            {
                try
                {
                    // If the folder cannot be created, the DLL goes to TempPath instead. The
                    // TempPath folder is assumed to exist already.
                    Directory.CreateDirectory(outputPath);
                }
                catch
                {
                    // If access denied, use the fallback temp folder
                    outputPath = TempPath;
                    dllPath = Path.Combine(outputPath, "IsLicense50.dll");
                }
            }
            QlmLicense.LogEvent(System.Diagnostics.TraceLevel.Info, 30, DynamicLoaderEventName,
                string.Format("Did not find {0}. Will try to load the embedded resource.", dllPath));

            // Serial read/write is fast enough for one-time creation of this file
            using (Stream outputStream = File.Create(dllPath))
            {
                Byte[] buffer = new Byte[4096];
                // Copies the stream in 4096-byte chunks until Read returns 0. The stream is read
                // from its current position and is not closed here.
                while (true)
                {
                    int bytesRead = s.Read(buffer, 0, 4096);
                    if (bytesRead < 1) break;
                    outputStream.Write(buffer, 0, bytesRead);
                }
            }

            // Set only after a full copy, which is what allows the finalizer to delete the file
            // later.
            UnpackedDll = true;
            success = true;
        }
        catch (Exception e)
        {
            // Appends to the caller's failReason, so messages from earlier attempts are kept.
            failReason = failReason + e.Message;
        }


        return success;
    }


}
