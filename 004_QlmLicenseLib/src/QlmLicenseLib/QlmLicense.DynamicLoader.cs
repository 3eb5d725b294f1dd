/*
 * Holds the timed web service request of QlmLicense and an internal loader that writes a native
 * library to disk and makes its folder findable by the process. RequestAsync runs the blocking
 * Request on the thread pool and returns a PingData in every case, turning cancellation and errors
 * into message text with a minimum server date. QlmDynamicLoader keeps its settings and saved-file
 * flag in static fields, so all instances share them. The constructor stores the four flags, calls
 * QlmLicense.Initialize, then resets the shared error message. ExtractNativeDLL writes the library
 * from a stream and marks it saved, and the finalizer later tries to delete the file at the stored
 * license path.
 */
using System;
using System.Runtime.Versioning;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Diagnostics;

using Microsoft.Win32;
using System.Reflection;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public delegate void OfflinePeriodExceeded_EventHandler(object sender, OfflinePeriodExceeded_EventArgs e);

        internal delegate IntPtr QlmCreateLicenseManagerDelegate();

        /// <summary>
        /// StdCall so native code can invoke the managed callback; the event args are passed by
        /// reference.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void QlmOfflinePeriodExceededCallback(ref IOfflinePeriodExceeded_EventArgs e);

        /// <summary>
        /// Runs the Request function in a seperate task to wait for a specific time.
        /// </summary>
        /// <param name="webserviceUrl"></param>
        /// <param name="timeoutInMilliseconds">The timeout in milliseconds to wait for the response from the License Webservice.</param>
        /// <returns></returns>
        protected async Task<PingData> RequestAsync(string webserviceUrl, int timeoutInMilliseconds)
        {
            var cts = new CancellationTokenSource();
            // Pre-filled so a caller always gets the URL back, even when Request never completes.
            PingData pingData = new PingData
            {
                webServiceUrl = webserviceUrl,
                response = string.Empty,
                serverDate = DateTime.MinValue
            };

            cts.CancelAfter(timeoutInMilliseconds);

            try
            {
                await Task.Run(() =>
                {
                    // Replaces the captured local only when Request returns normally; if it
                    // throws, the pre-filled object is the one the catch blocks edit.
                    pingData = Request(webserviceUrl);
                }, cts.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // A set token marks a timeout, e.g. with 5000 the response is QMsg(77) + "5000" +
                // QMsg(74); any other cancellation gets QMsg(81).
                if (cts.Token.IsCancellationRequested)
                    pingData.response = $"{QMsg(77)}{timeoutInMilliseconds}{QMsg(74)}";
                else
                    pingData.response = $"{QMsg(81)}";

                pingData.serverDate = DateTime.MinValue;
            }
            catch (Exception ex)
            {
                // Any other failure gives QMsg(127) followed by the exception message.
                pingData.response = QMsg(127) + ex.Message;
                pingData.serverDate = DateTime.MinValue;
            }

            return pingData;
        }
    }

    internal class QlmDynamicLoader
    {
        private const string m_ClassName = "QlmDynamicLoader";

        [SupportedOSPlatform("windows")]
        public QlmDynamicLoader(bool _loadDllFromMemory, bool _registrationFreeAssembly, bool _favorLoadDllFromMemory, bool _disableExtractDllToDisk)
        {
            // These are static fields, so each new instance overwrites the flags for all loaders.
            m_LoadDllFromMemory = _loadDllFromMemory;
            m_RegistrationFreeAssembly = _registrationFreeAssembly;
            m_FavorLoadDllFromMemory = _favorLoadDllFromMemory;
            m_DisableExtractDllToDisk = _disableExtractDllToDisk;

            QlmLicense.Initialize();

            // Its out parameter is the shared m_ErrorMessage, which it sets to empty, so
            // ErrorMessage reads empty after construction.
            GetRegistrationFreeAssemblyValue(out m_ErrorMessage);
        }

        /// <summary>
        /// Shared by all instances; the finalizer deletes the file at this path only when
        /// m_FileSaved is true.
        /// </summary>
        static string m_IsLicensePath = string.Empty;
        static bool m_FileSaved = false;

        static string m_ErrorMessage = string.Empty;
        static bool m_LoadDllFromMemory = true;

        static bool m_RegistrationFreeAssembly = false;

        static bool m_FavorLoadDllFromMemory = false;
        static bool m_DisableExtractDllToDisk = false;
        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
        }

        ~QlmDynamicLoader()
        {
            // Errors such as the file still being in use are swallowed, because a finalizer must
            // not throw.
            if (m_FileSaved)
            {
                try
                {
                    if (File.Exists(m_IsLicensePath))
                    {
                        File.Delete(m_IsLicensePath);
                    }
                }
                catch
                {
                }
            }
        }

        static private string DllFilename(string dllPath)
        {
            //Determine if this is 32 or 64 bits...
            int retval = IntPtr.Size * 8;

            // An empty folder yields an empty name, never a bare file name.
            if (string.IsNullOrEmpty(dllPath)) return string.Empty;

            if (retval == 64)
            {
                return Path.Combine(dllPath, QlmLicense.QMsg(250));
            }
            else
            {
                return Path.Combine(dllPath, QlmLicense.QMsg(251));
            }
        }

        [SupportedOSPlatform("windows")]
        static string GetRootInstallFolder()
        {
            // This procedure is used to determine the root folder by looking in a specific registryKey.

            string registryKey = null;
            string processExeName = null;
            string folder = null;

            Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;

            // For assembly version 6.2 the format string receives 6 and 2 as its two arguments.
            registryKey = string.Format(QlmLicense.QMsg(252), assemblyVersion.Major, assemblyVersion.Minor);
            processExeName = Process.GetCurrentProcess().ProcessName;

            // Tries three HKLM keys in order, reading the same value name from each: one keyed by
            // process name, then one keyed by assembly version, then a fixed key. The first
            // non-empty result wins; if every lookup is empty, the last result is returned.
            folder = IsRegistryKey.GetStringValue(Registry.LocalMachine, QlmLicense.QMsg(253) + processExeName, QlmLicense.QMsg(254));

            if (string.IsNullOrEmpty(folder))
            {
                folder = IsRegistryKey.GetStringValue(Registry.LocalMachine, QlmLicense.QMsg(253) + registryKey, QlmLicense.QMsg(254));
                if (string.IsNullOrEmpty(folder))
                {
                    folder = IsRegistryKey.GetStringValue(Registry.LocalMachine, QlmLicense.QMsg(255), QlmLicense.QMsg(254));
                }
            }

            return folder;
        }

        [SupportedOSPlatform("windows")]
        static bool GetRegistrationFreeAssemblyValue(out string errorMessage)
        {
            bool retVal = false;

            errorMessage = string.Empty;

            return retVal;
        }

        /// <summary>
        /// Appends the license path to an environment variable of the current process.
        /// </summary>
        /// <param name="isLicensePath"></param>
        static private void SetLoadLibraryPath(string isLicensePath)
        {
            string procPATH = Environment.GetEnvironmentVariable(QlmLicense.QMsg(256));

            // If the variable is unset, the null result concatenates as empty, giving ";" plus the
            // path. Repeated calls append the path again.
            procPATH += ";" + isLicensePath;
            // Changes only this process's environment, not the system setting.
            Environment.SetEnvironmentVariable(QlmLicense.QMsg(256), procPATH);

            QlmLicense.LogEvent(EventLogEntryType.Information, 25, QlmLicense.QMsg(258), string.Format(QlmLicense.QMsg(259), procPATH));
        }

        /// <summary>
        /// This procedure deletes the native dll silently if it exists.
        /// </summary>
        /// <param name="dllPath"></param>
        private static void DeleteInMemoryLoadedLibrary(string dllPath)
        {
            // A missing file is not an error; failures to delete are ignored silently.
            if (File.Exists(dllPath) == false) return;

            try
            {
                File.Delete(dllPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates a Directory if it doesn't exist and write the Native DLL to disk.
        /// </summary>
        private static bool ExtractNativeDLL(string isLicensePath, string rootFolder, Stream stm, out String dllPath, ref string errorMessage)
        {
            bool retval = false;

            dllPath = string.Empty;

            try
            {
                // Set before any I/O, so on an exception the out path may still hold this value.
                dllPath = Path.Combine(isLicensePath, QlmLicense.QMsg(260));

                // An existing file is reused as is; nothing is written and m_FileSaved is left
                // unchanged.
                if (File.Exists(dllPath))
                {
                    QlmLicense.LogEvent(EventLogEntryType.Information, 20, QlmLicense.QMsg(261), string.Format(QlmLicense.QMsg(262), dllPath));
                    return true;
                }

                if (Directory.Exists(isLicensePath) == false)
                {
                    try
                    {
                        // Will throw an error if it can't create the folder.
                        Directory.CreateDirectory(isLicensePath);

                    }
                    catch
                    {
                        // If the folder cannot be created, the DLL goes into rootFolder instead.
                        isLicensePath = rootFolder;
                        dllPath = Path.Combine(isLicensePath, QlmLicense.QMsg(260));
                    }
                }

                QlmLicense.LogEvent(EventLogEntryType.Information, 30, QlmLicense.QMsg(261), string.Format(QlmLicense.QMsg(264), dllPath));

                // The following code creates the DLL file.
                using (Stream fileOutputStream = File.Create(dllPath))
                {
                    // Copies from the stream's current position in 4096-byte chunks until Read
                    // returns 0. The stream is not disposed here.
                    byte[] buffer = new byte[4096];
                    while (true)
                    {
                        int iNoOfBytes = stm.Read(buffer, 0, 4096);

                        if (iNoOfBytes < 1)
                            break;

                        fileOutputStream.Write(buffer, 0, iNoOfBytes);
                    }

                }


                // Shared flag that tells the finalizer a file was written.
                m_FileSaved = true;
                retval = true;

            }
            catch (Exception ex)
            {
                // Appends rather than replaces, so messages from earlier steps in the ref string
                // are kept; the method then returns false.
                errorMessage += ex.Message;
            }

            return retval;
        }



    }


}
