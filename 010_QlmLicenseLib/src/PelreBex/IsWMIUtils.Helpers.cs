// Written for the build (no file of the repository declares them): the logging, file and process helpers that
// PelreBex.IsWMIUtils calls, written from its calls. The loggers hand on to the library's event log through IsApp;
// the file helpers work on the Windows system folder (where WMI's wbem folder stands); the process helpers register
// a DLL (regsvr32), compile a MOF file (mofcomp), stop and start a service and run a program.
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using IsUtils;

namespace PelreBex
{
    internal static class IsExceptionUtils
    {
        public static bool LogException(Exception e, string comment, int eventID, string module)
        {
            return IsApp.WriteException(e, comment, eventID, module);
        }
    }

    internal static class IsLogUtils
    {
        public static bool LogMessage(string message, int eventID, string module)
        {
            return IsApp.WriteInformation(message, eventID, module);
        }
    }

    internal static class IsFileUtils
    {
        // The system folder (System32), whose wbem folder holds WMI's repository and sources.
        public static string GetWMIDir()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.System);
        }

        public static void DeleteDirectory(string path, bool recursive)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, recursive);
        }

        public static string GetPathAndFileName(FileInfo file)
        {
            return file.FullName;
        }
    }

    internal static class IsProcessUtils
    {
        public static int ExecCmdAndWait(string command, string arguments, bool wait, ProcessWindowStyle windowStyle)
        {
            ProcessStartInfo info = new ProcessStartInfo(command, arguments) { WindowStyle = windowStyle, UseShellExecute = false };
            using (Process process = Process.Start(info))
            {
                if (!wait)
                    return 0;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public static int RegisterDll(string path)
        {
            return ExecCmdAndWait(Path.Combine(IsFileUtils.GetWMIDir(), "regsvr32.exe"), "/s \"" + path + "\"", true, ProcessWindowStyle.Hidden);
        }

        public static int CompileMof(string path)
        {
            return ExecCmdAndWait(Path.Combine(Path.Combine(IsFileUtils.GetWMIDir(), "wbem"), "mofcomp.exe"), "\"" + path + "\"", true, ProcessWindowStyle.Hidden);
        }

        // Stops the service and waits up to timeoutMs for it to stop, then pauses settleMs.
        public static void StopService(string serviceName, int timeoutMs, int settleMs)
        {
            SetServiceStatus(serviceName, ServiceControllerStatus.Stopped, timeoutMs, settleMs);
        }

        public static void StartService(string serviceName, int timeoutMs, int settleMs)
        {
            SetServiceStatus(serviceName, ServiceControllerStatus.Running, timeoutMs, settleMs);
        }

        private static void SetServiceStatus(string serviceName, ServiceControllerStatus status, int timeoutMs, int settleMs)
        {
            using (ServiceController controller = new ServiceController(serviceName))
            {
                if (controller.Status == status)
                    return;
                if (status == ServiceControllerStatus.Running)
                    controller.Start();
                else
                    controller.Stop();
                controller.WaitForStatus(status, TimeSpan.FromMilliseconds(timeoutMs));
            }
            System.Threading.Thread.Sleep(settleMs);
        }
    }
}
