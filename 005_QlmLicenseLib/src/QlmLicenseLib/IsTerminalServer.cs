using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;
using System.Security;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Diagnostics;

namespace QlmLicenseLib
{
    public static class IsTerminalServer
    {
        private const int WTS_CURRENT_SERVER_HANDLE = 0;
        [DllImport("wtsapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool WTSEnumerateProcessesW(
            IntPtr hServer,
            int reserved,
            int version,
            ref IntPtr ppProcessInfo,
            ref int pCount);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern void WTSFreeMemory(IntPtr pMemory);
        /// <summary>
        /// -1 is passed to WTSQuerySessionInformation to mean the session this process runs in.
        /// </summary>
        static int WTS_CURRENT_SESSION = -1;
        static bool gCached = false;
        static List<ProcessInfo> gAppSummaries = new List<ProcessInfo>();

        /// <summary>
        /// Values start at 1 to match the native SID_NAME_USE codes returned by LookupAccountSidW.
        /// </summary>
        internal enum SID_NAME_USE
        {
            SidTypeUser = 1,
            SidTypeGroup,
            SidTypeDomain,
            SidTypeAlias,
            SidTypeWellKnownGroup,
            SidTypeDeletedAccount,
            SidTypeInvalid,
            SidTypeUnknown,
            SidTypeComputer
        }
        [DllImport(@"advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupAccountSidW(
            string? systemName,
            nint sid,
            StringBuilder?
                name,
            ref int cbName,
            StringBuilder?
                referencedDomainName,
            ref int cbReferencedDomainName,
            out SID_NAME_USE use);

        [DllImport(@"Wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(
            nint hServer,
            int sessionId,
            WtsInfoClass wtsInfoClass,
            out nint ppBuffer,
            out uint pBytesReturned);

        /// <summary>
        /// Is the current process running in a TS session?
        /// </summary>
        /// <returns>boolean</returns>
        public static bool IsRunningOnTerminalServer()
        {
            IntPtr pSessionInfo = IntPtr.Zero;
            uint count = 0;
            if (!WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION,
                WtsInfoClass.ClientProtocolType, out pSessionInfo, out count))
                return false;
            // ClientProtocolType holds a USHORT; per the enum notes, 1 is the legacy value, 2 is
            // RDP and 0 is the console.
            int retVal = System.Runtime.InteropServices.Marshal.ReadInt16(pSessionInfo);
            WTSFreeMemory(pSessionInfo);
            // Both the legacy value and RDP count as a remote session; the console session returns
            // false.
            return (retVal == 1 || retVal == 2) ? true : false;
        }
        internal enum WtsInfoClass
        {
            /// <summary>
            /// A null-terminated string containing the name of the initial program that Remote Desktop Services runs when the user logs on
            /// </summary>
            InitialProgram,
            /// <summary>
            /// A null-terminated string containing the published name of the application that the session is running
            /// </summary>
            ApplicationName,
            /// <summary>
            /// A null-terminated string containing the default directory used when launching the initial program
            /// </summary>
            WorkingDirectory,
            /// <summary>
            /// This value is not used.
            /// </summary>
            OemId,
            /// <summary>
            /// A ULONG value containing the session identifier
            /// </summary>
            SessionId,
            /// <summary>
            /// A null-terminated string containing the name of the user associated with the session
            /// </summary>
            UserName,
            /// <summary>
            /// A null-terminated string containing the name of the Remote Desktop Services session, not the name of the session's remote client
            /// </summary>
            WinStationName,
            /// <summary>
            /// A null-terminated string containing the name of the domain to which the logged-on user belongs
            /// </summary>
            DomainName,
            /// <summary>
            /// The session's current connection state
            /// </summary>
            ConnectState,
            /// <summary>
            /// A ULONG value containing the build number of the client
            /// </summary>
            ClientBuildNumber,
            /// <summary>
            /// A null-terminated string containing the name of the client
            /// </summary>
            ClientName,
            /// <summary>
            /// A null-terminated string containing the directory in which the client is installed
            /// </summary>
            ClientDirectory,
            /// <summary>
            /// A USHORT client-specific product identifier
            /// </summary>
            ClientProductId,
            /// <summary>
            /// A ULONG value containing a client-specific hardware identifier. This option is reserved for future use. WTSEnumerateSessions and WTSEnumerateSessionsEx return a value of zero for this type
            /// </summary>
            ClientHardwareId,
            /// <summary>
            /// The network type and network address of the client
            /// </summary>
            ClientAddress,
            /// <summary>
            /// Information about the display resolution of the client
            /// </summary>
            ClientDisplay,
            /// <summary>
            /// A USHORT value specifying information about the protocol type for the session. This is one of the following values: 0 The console session.1 This value is retained for legacy purposes.2 The RDP protocol.
            /// </summary>
            ClientProtocolType,
            /// <summary>
            /// These continue the native numbering after ClientProtocolType, so their order must
            /// not change.
            /// </summary>
            IdleTime,
            LogonTime,
            IncomingBytes,
            OutgoingBytes,
            IncomingFrames,
            OutgoingFrames,
            ClientInfo,
            SessionInfo
        }

        /// <summary>
        /// Field order and sizes must match the native record so PtrToStructure and the pointer
        /// step line up.
        /// </summary>
        private struct WtsProcessInfo
        {
            public int SessionId;
            public int ProcessId;
            public nint ProcessName;
            public nint UserSid;
        }

        /// <summary>
        /// Returns the Session ID for this instance
        /// </summary>
        /// <returns></returns>
        public static int GetTerminalServerSessionID()
        {
            IntPtr sidBuffer = IntPtr.Zero;
            uint byteCount = 0;
            WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.SessionId,
            out sidBuffer, out byteCount);
            // The SessionId class returns a ULONG, read here as a signed 32-bit value.
            int sessionId = Marshal.ReadInt32(sidBuffer);
            WTSFreeMemory(sidBuffer);
            return sessionId;
        }

        /// <summary>
        /// Gets the client name with the WTSAPI32 function
        /// </summary>
        /// <returns>name or an empty string</returns>
        public static string GetTerminalServerClientNameWTSAPI()
        {
            uint byteCount = 0;
            IntPtr sidBuffer = IntPtr.Zero;
            string result = "";
            try
            {
                WTSQuerySessionInformation(IntPtr.Zero, -1,
                    WtsInfoClass.ClientName,
                    out sidBuffer, out byteCount);

                // The import has no CharSet, so the ANSI form of the query is used and the buffer
                // is read as an ANSI string to match.
                result = Marshal.PtrToStringAnsi(sidBuffer);
            }
            finally
            {
                if (sidBuffer != IntPtr.Zero)
                    WTSFreeMemory(sidBuffer);
                sidBuffer = IntPtr.Zero;
            }
            return result;
        }

        /// <summary>
        /// Counts the users that run an instance of this application
        /// </summary>
        /// <returns>number of instances</returns>
        public static int GetNumberOfInstances(out Hashtable appInstances)
        {
            ProcessInfo[] summaries;
            int numIInstances = 0;
            appInstances = new Hashtable();
            string processName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
            // lservrc.exe is counted as a single instance without enumerating processes.
            bool isGuestLicence = string.Compare(processName, "lservrc.exe", true) == 0;

            if (isGuestLicence == false)
            {
                summaries = GetAllAccountProcesses();

                bool isInstance;
                string user;
                for (int n = 0; n < summaries.Length; n++)
                {
                    ProcessInfo appInfo = summaries[n];
                    // Names are compared case-insensitively against the file name of argument
                    // zero, without a path.
                    isInstance = string.Compare(appInfo.ProcName, processName, true) == 0;

                    if (isInstance == false)
                    {
                        continue;
                    }

                    user = $"{appInfo.UserDomain}\\{appInfo.UserName}";

                    // Only the first process found for each account is kept in appInstances.
                    if (appInstances.ContainsKey(user) == false)
                    {
                        appInstances.Add(user, appInfo);
                    }
                }
                numIInstances = appInstances.Count;
            }
            else
            {
                numIInstances = 1;
            }

            return numIInstances;
        }

        #region Process Utils

        /// <summary>
        /// Retrieves all processes on the terminal server
        /// </summary>
        /// <returns>list of ProcessInfos</returns>
        [SecuritySafeCritical]
        public static ProcessInfo[] GetAllAccountProcesses()
        {
            List<ProcessInfo> resultProcessInfos = new List<ProcessInfo>();
            IntPtr srvHandle = IntPtr.Zero;
            // WTSEnumerateProcessesW overwrites count; if the call fails the loop does not run.
            int count = -1;
            bool retval;
            ProcessInfo[] ppi;
            IntPtr processInfoBuffer = IntPtr.Zero;
            try
            {
                try
                {
                    // Level 1 asks for WTS_PROCESS_INFO records; WtsProcessInfo must match that
                    // layout of two ints followed by two pointers.
                    retval = WTSEnumerateProcessesW(IntPtr.Zero, 0, 1, ref srvHandle, ref count);
                    processInfoBuffer = srvHandle;
                    if (retval)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            WtsProcessInfo next = (WtsProcessInfo)Marshal.PtrToStructure(srvHandle, typeof(WtsProcessInfo))!;
                            int pid = next.ProcessId;
                            int sessionID = next.SessionId;
                            string? procName = Marshal.PtrToStringUni(next.ProcessName);
                            string user = "";
                            string ownerdomain = "";
                            // If the SID lookup fails the type keeps the default value 0, which
                            // has no named member, so ToString yields "0".
                            IsTerminalServer.SID_NAME_USE accountType = default;
                            IsTerminalServer.GetProcessUserCredentials(next.UserSid, ref user, ref ownerdomain, ref accountType);
                            ProcessInfo currentProcessInformation =
                                new ProcessInfo(pid, sessionID, procName, user, ownerdomain,
                                    accountType.ToString());
                            resultProcessInfos.Add(currentProcessInformation);
                            // WTS_PROCESS_INFO records lie back to back, so the cursor moves by
                            // one struct size per record; processInfoBuffer keeps the start
                            // because that is the address WTSFreeMemory must receive.
                            srvHandle = (IntPtr)(srvHandle.ToInt64() + Marshal.SizeOf(typeof(WtsProcessInfo)));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                if (processInfoBuffer != IntPtr.Zero)
                {
                    // The buffer comes from WTSEnumerateProcessesW and belongs to the API, so it
                    // is released here whether or not the loop threw partway through.
                    WTSFreeMemory(processInfoBuffer);
                }
                // The cache is filled even when enumeration failed or stopped early, so later
                // lookups see a partial or empty list and do not retry until
                // GetAllAccountProcesses is called again.
                gAppSummaries = resultProcessInfos;
                gCached = true;
            }
            ppi = resultProcessInfos.ToArray();
            return ppi;
        }

        /// <summary>
        /// Retrieves a ProcessInfo object based on the process name. 
        /// Since WTSAPI can have processes with the same name, this is not a good function to use if you 
        /// plan on providing access to more than one process with the same name.  
        /// WTSAPI on the same computer for a single user will list more than one instance of the same process.
        /// </summary>
        /// <param name="processname"></param>
        /// <returns></returns>
        public static ProcessInfo RetrieveProcessInfo(string processname)
        {
            // The first lookup fills the cache, and later lookups reuse that snapshot without
            // refreshing it.
            if (!gCached)
                GetAllAccountProcesses();
            // The key is held in a static field because FindProcess takes only the element, so
            // concurrent callers share and overwrite it.
            gProcessName = processname;
            // Find returns the first match only, and the name comparison is case-sensitive, unlike
            // the one in GetNumberOfInstances; with no match the result is the default for
            // ProcessInfo.
            ProcessInfo process = gAppSummaries.Find(FindProcess);
            return process;
        }
        static string gProcessName = "";
        static int gProcessID;
        /// <summary>
        /// Retrieves a ProcessInfo object based on the process id.
        /// </summary>
        /// <param name="pid"></param>
        /// <returns></returns>
        public static ProcessInfo RetrieveProcessInfo(int pid)
        {
            if (!gCached)
                GetAllAccountProcesses();
            // The pid is stored statically for FindProcess2, with the same sharing as
            // gProcessName.
            gProcessID = pid;
            ProcessInfo process = gAppSummaries.Find(FindProcess2);
            return process;
        }
        private static bool FindProcess(ProcessInfo p)
        {
            if (p.ProcName == gProcessName)
            {

                return true;
            }
            return false;
        }
        private static bool FindProcess2(ProcessInfo p)
        {
            if (p.ProcId == gProcessID)
                return (true);
            return (false);
        }
        /// <summary>
        /// Retrieves username and domain for file ownership.
        /// For TS, you need to use PInvoke to do this, since user impersonation will not help.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="userName"></param>
        /// <param name="domainName"></param>
        /// <param name="accountType"></param>
        [SecuritySafeCritical]
        private static void GetProcessUserCredentials(IntPtr sid, ref string userName, ref string domainName,
            ref IsTerminalServer.SID_NAME_USE accountType)
        {
            StringBuilder name = new StringBuilder();
            StringBuilder domain = new StringBuilder();

            int nameLength = 0;
            int domainLength = 0;

            IsTerminalServer.SID_NAME_USE use = default;

            //This is just call 1 to the function to determine the name & domain length
            var res = LookupAccountSidW(null, sid, name, ref nameLength, domain, ref domainLength, out use);

            // Capacities come from the first call; if the SID cannot be resolved both lengths stay
            // 0 and userName and domainName end up empty.
            name = new StringBuilder(nameLength);
            domain = new StringBuilder(domainLength);
            //The second call will return the Account Name and Domain name + usage
            res = LookupAccountSidW(null, sid, name, ref nameLength, domain, ref domainLength, out use);
            userName = name.ToString();
            domainName = domain.ToString();
            accountType = use;
        }
        #endregion
    }
}
