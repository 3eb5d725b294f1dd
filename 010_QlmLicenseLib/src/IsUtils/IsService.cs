/*
 * Reads and changes the configuration of installed Windows services through advapi32 calls, and
 * starts or stops them through ServiceController with retries. GetServiceInfo opens the service
 * control manager and then the service, reads its QUERY_SERVICE_CONFIG into a native buffer, and
 * copies it into a managed ServiceInfo. ChangeStartupType and ChangeInteractWithDesktop call
 * GetServiceInfo first and write its values back through ChangeServiceConfig, changing only one
 * setting. ChangeDescription calls it only to check the name before calling ChangeServiceConfig2.
 * StartService and StopService wrap StartAndWait and StopAndWait in a sleep-and-retry loop, log
 * each outcome and report success as a bool instead of throwing.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;

namespace IsUtils
{
    /// <summary>
    /// Holds only static members; the public constructor keeps no state.
    /// </summary>
    public class IsService
    {
        private const string SourceName = "IsService";

        private const int MaxBufferLength = 65535;

        /// <summary>
        /// Each import marked SetLastError = true lets the parameterless Win32Exception constructor
        /// used below pick up the error code that the call left, through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "OpenSCManager", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr OpenSCManager([MarshalAs(UnmanagedType.LPTStr)] string machineName, [MarshalAs(UnmanagedType.LPTStr)] string databaseName, int desiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "OpenService", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr OpenService(IntPtr scManager, [MarshalAs(UnmanagedType.LPTStr)] string serviceName, int desiredAccess);

        /// <summary>
        /// Windows leaves a setting unchanged when it gets null for a string argument or -1 for a
        /// numeric one. The callers here pass back the values they just read instead.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int ChangeServiceConfig(IntPtr service, int serviceType, int startType, int errorControl, [MarshalAs(UnmanagedType.LPTStr)] string binaryPathName, [MarshalAs(UnmanagedType.LPTStr)] string loadOrderGroup, IntPtr tagId, [MarshalAs(UnmanagedType.LPTStr)] string dependencies, IntPtr serviceStartName, [MarshalAs(UnmanagedType.LPTStr)] string password, [MarshalAs(UnmanagedType.LPTStr)] string displayName);

        /// <summary>
        /// No CharSet is given, so the default ANSI entry point is bound. This is why
        /// ServiceDescription and ServiceFailureActions marshal their strings as LPStr.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2")]
        public static extern int ChangeServiceConfig2(IntPtr service, InfoLevel dwInfoLevel, [MarshalAs(UnmanagedType.Struct)] ref ServiceDescription lpInfo);

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2")]
        public static extern int ChangeServiceConfig2(IntPtr service, InfoLevel dwInfoLevel, [MarshalAs(UnmanagedType.Struct)] ref ServiceFailureActions lpInfo);

        /// <summary>
        /// GetServiceInfo calls this twice. The first call uses a zero-size buffer to learn the
        /// size in bytesNeeded, and the second uses a buffer of that size.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "QueryServiceConfig", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int QueryServiceConfig(IntPtr service, IntPtr serviceConfig, int bufferSize, ref int bytesNeeded);

        public IsService()
        {
        }

        /// <summary>
        /// Throws ArgumentException for an empty name and Win32Exception when the manager or
        /// service cannot be opened or the query fails.
        /// </summary>
        public static ServiceInfo GetServiceInfo(string ServiceName)
        {
            if (ServiceName == "")
            {
                throw new ArgumentException(StringResources.GetString(45747));
            }

            // The machine name comes from the string resources, and the null database argument
            // selects the default services database. GENERIC_ALL is requested on the manager,
            // while the service itself is opened only for query.
            IntPtr scManager = OpenSCManager(StringResources.GetString(43257), null, (int)ServiceAccessRights.GenericAll);
            if (scManager.ToInt32() <= 0)
            {
                throw new Win32Exception();
            }

            IntPtr service = OpenService(scManager, ServiceName, (int)ServiceAccessFlags.QueryConfig);
            if (service.ToInt32() <= 0)
            {
                throw new Win32Exception();
            }

            int bytesNeeded = 0;
            ServiceConfigBuffer config = default(ServiceConfigBuffer);
            IntPtr buffer = Marshal.AllocHGlobal(0);
            // The zero-size call is expected to fail and set bytesNeeded to the size it requires.
            // Only a failure that also leaves bytesNeeded at 0 is treated as an error. For
            // example, a return of 0 with bytesNeeded 412 goes on to allocate 412 bytes.
            if (QueryServiceConfig(service, buffer, 0, ref bytesNeeded) == 0 && bytesNeeded == 0)
            {
                throw new Win32Exception();
            }

            buffer = Marshal.AllocHGlobal(bytesNeeded);
            if (QueryServiceConfig(service, buffer, bytesNeeded, ref bytesNeeded) == 0)
            {
                throw new Win32Exception();
            }

            config.BinaryPathNamePtr = IntPtr.Zero;
            config.DependenciesPtr = IntPtr.Zero;
            config.DisplayNamePtr = IntPtr.Zero;
            config.LoadOrderGroupPtr = IntPtr.Zero;
            config.StartNamePtr = IntPtr.Zero;
            // Reads the fixed fields of QUERY_SERVICE_CONFIG. Its string fields are pointers into
            // this same buffer, so they must be copied into managed strings before the buffer is
            // freed.
            config = (ServiceConfigBuffer)Marshal.PtrToStructure(buffer, typeof(ServiceConfigBuffer));

            ServiceInfo info = default(ServiceInfo);
            info.binaryPathName = Marshal.PtrToStringAuto(config.BinaryPathNamePtr);
            info.dependencies = Marshal.PtrToStringAuto(config.DependenciesPtr);
            info.displayName = Marshal.PtrToStringAuto(config.DisplayNamePtr);
            info.loadOrderGroup = Marshal.PtrToStringAuto(config.LoadOrderGroupPtr);
            info.startName = Marshal.PtrToStringAuto(config.StartNamePtr);
            info.errorControl = config.ErrorControl;
            info.serviceType = config.ServiceType2;
            info.startType = config.StartType;
            info.tagID = config.TagId;
            // Freed only after every string has been copied out. Freeing it earlier would leave
            // the pointers read above pointing at released memory.
            Marshal.FreeHGlobal(buffer);
            return info;
        }

        /// <summary>
        /// Reads the current configuration first so that the call can resend the same type, error
        /// control, path, group, dependencies and display name, changing only the start type. The
        /// service is reopened with SERVICE_CHANGE_CONFIG because GetServiceInfo opens it for query
        /// only.
        /// </summary>
        public static void ChangeStartupType(string ServiceName, ServiceStart start)
        {
            ServiceInfo info = GetServiceInfo(ServiceName);

            IntPtr scManager = OpenSCManager(StringResources.GetString(43908), null, (int)ServiceAccessRights.GenericAll);
            if (scManager.ToInt32() <= 0)
            {
                throw new Win32Exception();
            }

            IntPtr service = OpenService(scManager, ServiceName, (int)ServiceAccessFlags.ChangeConfig);
            if (service.ToInt32() <= 0)
            {
                throw new Win32Exception();
            }

            if (ChangeServiceConfig(service, info.serviceType, (int)start, info.errorControl, info.binaryPathName, info.loadOrderGroup, IntPtr.Zero, info.dependencies, IntPtr.Zero, "", info.displayName) == 0)
            {
                throw new Win32Exception();
            }
        }

        /// <summary>
        /// The result of GetServiceInfo is discarded. The call only makes an empty or unknown
        /// service name throw before any change is attempted.
        /// </summary>
        public static void ChangeDescription(string strServiceName, string strDescription)
        {
            GetServiceInfo(strServiceName);

            IntPtr scManager = OpenSCManager(StringResources.GetString(42178), null, (int)ServiceAccessRights.GenericAll);
            if (scManager.ToInt32() <= 0)
            {
                throw new Win32Exception();
            }

            IntPtr service = OpenService(scManager, strServiceName, (int)ServiceAccessFlags.ChangeConfig);
            if (service.ToInt32() <= 0)
            {
                throw new Win32Exception();
            }

            // SERVICE_DESCRIPTION holds a single string pointer, so this one-field struct is
            // marshaled in its place.
            ServiceDescription description = default(ServiceDescription);
            description.description = strDescription;
            if (ChangeServiceConfig2(service, InfoLevel.ServiceConfigDescription, ref description) == 0)
            {
                throw new Win32Exception();
            }
        }

        public static void ChangeInteractWithDesktop(string strServiceName, bool bInteractWithDesktop)
        {
            ServiceInfo info = GetServiceInfo(strServiceName);

            IntPtr scManager = OpenSCManager(StringResources.GetString(42166), null, (int)ServiceAccessRights.GenericAll);
            if (scManager.ToInt32() <= 0)
            {
                throw new Win32Exception();
            }

            IntPtr service = OpenService(scManager, strServiceName, (int)ServiceAccessFlags.ChangeConfig);
            if (service.ToInt32() <= 0)
            {
                throw new Win32Exception();
            }

            // Toggles only the SERVICE_INTERACTIVE_PROCESS bit and keeps the other type bits. For
            // an own-process service (16), enabling gives 16 | 256 = 272, and disabling from 272
            // gives 272 & ~256 = 16.
            int serviceType = info.serviceType;
            if (bInteractWithDesktop)
            {
                serviceType |= (int)ServiceType.ServiceInteractiveProcess;
            }
            else
            {
                serviceType &= ~(int)ServiceType.ServiceInteractiveProcess;
            }

            // The start type argument is ServiceNoChange (-1, SERVICE_NO_CHANGE), so the start
            // type stays as it is while the new service type is written.
            if (ChangeServiceConfig(service, serviceType, (int)ServiceType.ServiceNoChange, info.errorControl, info.binaryPathName, info.loadOrderGroup, IntPtr.Zero, info.dependencies, IntPtr.Zero, "", info.displayName) == 0)
            {
                throw new Win32Exception();
            }
        }

        /// <summary>
        /// Returns true only if the service is Running after the wait. Every exception is logged as
        /// a warning and turns into false, so callers can retry. This includes errors from Start
        /// and a timeout in WaitForStatus.
        /// </summary>
        private static bool StartAndWait(ServiceController controller, string serviceName, TimeSpan timeout)
        {
            bool result = false;
            try
            {
                DiagnosticsLogger.LogInformation(string.Format(StringResources.GetString(42097), serviceName), 5, StringResources.GetString(42015));
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, timeout);
                result = controller.Status == ServiceControllerStatus.Running;
            }
            catch (Win32Exception ex)
            {
                DiagnosticsLogger.LogWarning(ex, string.Format(StringResources.GetString(42866), serviceName, (object)ex.NativeErrorCode), 10, StringResources.GetString(42015));
            }
            catch (InvalidOperationException ex)
            {
                DiagnosticsLogger.LogWarning(ex, string.Format(StringResources.GetString(42570), serviceName), 15, StringResources.GetString(42015));
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.LogWarning(ex, string.Format(StringResources.GetString(42517), serviceName), 20, StringResources.GetString(42015));
            }
            return result;
        }

        /// <summary>
        /// timeOut and timeIncrement are in seconds. If the service is already running, returns
        /// true at once without logging. Otherwise it makes one attempt, then retries with a sleep
        /// between attempts until the service runs or elapsed reaches timeOut. Any exception
        /// outside the attempts, such as one for an unknown service name, is logged as an error and
        /// yields false.
        /// </summary>
        public static bool StartService(string serviceName, int timeOut, int timeIncrement)
        {
            bool result = false;
            try
            {
                ServiceController controller = new ServiceController(serviceName);
                if (controller.Status == ServiceControllerStatus.Running)
                {
                    result = true;
                }
                else
                {
                    // Each attempt waits at most timeIncrement seconds for the Running status.
                    TimeSpan timeout = new TimeSpan(0, 0, timeIncrement);
                    if (!StartAndWait(controller, serviceName, timeout))
                    {
                        // With timeOut 30 and timeIncrement 5, the loop runs with elapsed at 0, 5,
                        // 10, 15, 20 and 25, so it retries at most six times. Each retry sleeps 5
                        // s and then waits up to 5 s. Elapsed counts only the sleeps, so the real
                        // time spent can approach twice timeOut.
                        int elapsed = 0;
                        while (elapsed < timeOut && controller.Status != ServiceControllerStatus.Running)
                        {
                            Thread.Sleep(timeIncrement * 1000);
                            if (StartAndWait(controller, serviceName, timeout))
                            {
                                break;
                            }
                            elapsed += timeIncrement;
                        }
                    }

                    // The final status decides the result, not the return value of the last
                    // attempt. A service that reached Running during an attempt that threw is
                    // still reported as started.
                    if (controller.Status == ServiceControllerStatus.Running)
                    {
                        result = true;
                        DiagnosticsLogger.LogInformation(string.Format(StringResources.GetString(42536), serviceName), 25, StringResources.GetString(41949));
                    }
                    else
                    {
                        DiagnosticsLogger.LogWarning(string.Format(StringResources.GetString(41970), serviceName), 30, StringResources.GetString(41949));
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.LogError(ex, string.Format(StringResources.GetString(41869), serviceName), 35, StringResources.GetString(41949));
            }
            return result;
        }

        /// <summary>
        /// Works like StartAndWait but targets Stopped. A service that cannot accept a stop request
        /// makes Stop throw, which is logged and returns false.
        /// </summary>
        private static bool StopAndWait(ServiceController controller, string serviceName, TimeSpan timeout)
        {
            bool result = false;
            try
            {
                DiagnosticsLogger.LogInformation(string.Format(StringResources.GetString(56673), serviceName), 40, StringResources.GetString(56625));
                controller.Stop();
                controller.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                result = controller.Status == ServiceControllerStatus.Stopped;
            }
            catch (Win32Exception ex)
            {
                DiagnosticsLogger.LogWarning(ex, string.Format(StringResources.GetString(56541), serviceName, (object)ex.NativeErrorCode), 45, StringResources.GetString(56625));
            }
            catch (InvalidOperationException ex)
            {
                DiagnosticsLogger.LogWarning(ex, string.Format(StringResources.GetString(56554), serviceName), 50, StringResources.GetString(56625));
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.LogWarning(ex, string.Format(StringResources.GetString(56500), serviceName), 55, StringResources.GetString(56625));
            }
            return result;
        }

        /// <summary>
        /// Uses the same retry scheme and seconds-based arguments as StartService, aimed at the
        /// Stopped status. A service that is already stopped returns true without logging.
        /// </summary>
        public static bool StopService(string serviceName, int timeOut, int timeIncrement)
        {
            bool result = false;
            try
            {
                ServiceController controller = new ServiceController(serviceName);
                if (controller.Status == ServiceControllerStatus.Stopped)
                {
                    result = true;
                }
                else
                {
                    TimeSpan timeout = new TimeSpan(0, 0, timeIncrement);
                    if (!StopAndWait(controller, serviceName, timeout))
                    {
                        int elapsed = 0;
                        while (elapsed < timeOut && controller.Status != ServiceControllerStatus.Stopped)
                        {
                            Thread.Sleep(timeIncrement * 1000);
                            if (StopAndWait(controller, serviceName, timeout))
                            {
                                break;
                            }
                            elapsed += timeIncrement;
                        }
                    }

                    if (controller.Status == ServiceControllerStatus.Stopped)
                    {
                        result = true;
                        DiagnosticsLogger.LogInformation(string.Format(StringResources.GetString(56332), serviceName), 60, StringResources.GetString(56361));
                    }
                    else
                    {
                        DiagnosticsLogger.LogWarning(string.Format(StringResources.GetString(56355), serviceName), 65, StringResources.GetString(56361));
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.LogError(ex, string.Format(StringResources.GetString(57295), serviceName), 70, StringResources.GetString(56361));
            }
            return result;
        }

        /// <summary>
        /// Sequential layout in the field order of QUERY_SERVICE_CONFIG, so PtrToStructure can read
        /// the buffer filled by QueryServiceConfig directly. The IntPtr fields keep the native
        /// pointer width in both 32- and 64-bit processes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct ServiceConfigBuffer
        {
            public int ServiceType2;

            public int StartType;

            public int ErrorControl;

            public IntPtr BinaryPathNamePtr;

            public IntPtr LoadOrderGroupPtr;

            public int TagId;

            public IntPtr DependenciesPtr;

            public IntPtr StartNamePtr;

            public IntPtr DisplayNamePtr;
        }

        /// <summary>
        /// 268435456 is 0x10000000, the GENERIC_ALL access right.
        /// </summary>
        private enum ServiceAccessRights
        {
            GenericAll = 268435456
        }

        /// <summary>
        /// 1 and 2 are SERVICE_QUERY_CONFIG and SERVICE_CHANGE_CONFIG; ChangeConfig takes 2 by
        /// auto-increment.
        /// </summary>
        private enum ServiceAccessFlags
        {
            QueryConfig = 1,
            ChangeConfig
        }

        /// <summary>
        /// Values match the Win32 SERVICE_* type bits, with ServiceFileSystemDriver taking 2 by
        /// auto-increment. ServiceNoChange (-1) is passed as SERVICE_NO_CHANGE.
        /// </summary>
        public enum ServiceType
        {
            ServiceKernelDriver = 1,
            ServiceFileSystemDriver,
            ServiceWin32OwnProcess = 16,
            ServiceWin32ShareProcess = 32,
            ServiceInteractiveProcess = 256,
            ServiceNoChange = -1
        }

        /// <summary>
        /// 0 to 4 in order, matching SERVICE_BOOT_START through SERVICE_DISABLED, so a value is
        /// cast straight to int for ChangeServiceConfig.
        /// </summary>
        public enum ServiceStart
        {
            Boot,
            System,
            Automatic,
            Manual,
            Disabled
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct ServiceDescription
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string description;
        }

        /// <summary>
        /// 1 and 2 select SERVICE_CONFIG_DESCRIPTION and SERVICE_CONFIG_FAILURE_ACTIONS for
        /// ChangeServiceConfig2.
        /// </summary>
        public enum InfoLevel
        {
            ServiceConfigDescription = 1,
            ServiceConfigFailureActions
        }

        /// <summary>
        /// Fields follow the order of SERVICE_FAILURE_ACTIONS, with strings marshaled as ANSI to
        /// match the ANSI binding of ChangeServiceConfig2.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ServiceFailureActions
        {
            public int resetPeriod;

            [MarshalAs(UnmanagedType.LPStr)]
            public string rebootMsg;

            [MarshalAs(UnmanagedType.LPStr)]
            public string command;

            public int nActions;

            public int actions;
        }

        /// <summary>
        /// Managed copy of a service's configuration, filled by GetServiceInfo. Its strings do not
        /// depend on the native buffer, and the int fields keep the raw Win32 codes.
        /// </summary>
        public struct ServiceInfo
        {
            public int serviceType;

            public int startType;

            public int errorControl;

            public string binaryPathName;

            public string loadOrderGroup;

            public int tagID;

            public string dependencies;

            public string startName;

            public string displayName;
        }
    }
}
