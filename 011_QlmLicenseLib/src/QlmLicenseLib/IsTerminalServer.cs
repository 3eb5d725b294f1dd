/*
 * Queries Windows Terminal Services through P/Invoke into wtsapi32 and advapi32 to describe the
 * current session and the processes running in all sessions. The session helpers call
 * WTSQuerySessionInformation for the current session, read an integer or string from the returned
 * buffer and free it. GetAllAccountProcesses walks the array from WTSEnumerateProcessesW, resolves
 * each owner SID to user and domain names, and keeps the list as a static snapshot. The
 * RetrieveProcessInfo overloads search that snapshot, taking one first if none exists, and
 * GetNumberOfInstances counts processes named like the running executable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Collections;
using System.Management;

namespace QlmLicenseLib
{    
    public static class IsTerminalServer
    {
        const int WTS_CURRENT_SERVER_HANDLE = 0;
        /// <summary>
        /// Passed as the session id, -1 is the Win32 value that selects the session of the calling
        /// process.
        /// </summary>
        const int SERVER_CURRENT = -1;

        /// <summary>
        /// Set once a snapshot has been taken, even if enumeration failed, and never cleared, so
        /// RetrieveProcessInfo enumerates at most once unless GetAllAccountProcesses is called
        /// again directly.
        /// </summary>
        private static bool _takenProcessSnapshot;
        /// <summary>
        /// Holds the search key for _IsMatch, because List.Find takes a predicate with no extra
        /// argument.
        /// </summary>
        private static string _ReturnThisProcessname;

        /// <summary>
        /// Numbering starts at 1, so default(SID_NAME_USE) is 0, which has no name and prints as
        /// "0".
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
        

        /// <summary>
        /// Reserved must be 0 and Version 1; the returned array belongs to the API and is released
        /// with WTSFreeMemory.
        /// </summary>
        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WTSEnumerateProcessesW(IntPtr hServer, int Reserved, int Version, ref IntPtr pProcessInfo, ref int Count);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern void WTSFreeMemory(IntPtr pMemory);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LookupAccountSidW(string lpSystemName, IntPtr sid, System.Text.StringBuilder name, ref int cbName, System.Text.StringBuilder referencedDomainName, ref int cbReferencedDomainName, out SID_NAME_USE use);
        

        //
        // P/Invoke:
        //
        [DllImport("Wtsapi32.dll", SetLastError = true)]
        private static extern bool
         WTSQuerySessionInformation(System.IntPtr hServer,
                                             int sessionId,
                                             WtsInfoClass wtsInfoClass,
                                             out System.IntPtr ppBuffer,
                                             out uint pBytesReturned);


        /// <summary>
        /// Members take implicit values in order, so SessionIdInfo is 4, ClientName is 10 and
        /// ClientProtocolType is 16; inserting or reordering members changes what is queried.
        /// </summary>
        internal enum WtsInfoClass
        {
            InitialProgram,
            ApplicationName,
            WorkingDirectory,
            OemId,
            SessionIdInfo,
            UserName,
            WinStationName,
            DomainName,
            ConnectState,
            ClientBuildNumber,
            ClientName,
            ClientDirectory,
            ClientProductId,
            ClientHardwareId,
            ClientAddress,
            ClientDisplay,
            ClientProtocolType,
            IdleTime,
            LogonTime,
            IncomingBytes,
            OutgoingBytes,
            IncomingFrames,
            OutgoingFrames,
            ClientInfo,
            SessionInfo
        }


        // checks if the current session is a Terminal Server session.
        public static bool IsRunningOnTerminalServer()
        {
            IntPtr buffer = System.IntPtr.Zero;
            uint lenght;
            int returnValue;
            // The protocol type is a 16-bit value where 0 is the local console and 1 and 2 are
            // remote display protocols.
            bool res = WTSQuerySessionInformation(System.IntPtr.Zero, IsTerminalServer.SERVER_CURRENT, WtsInfoClass.ClientProtocolType, out buffer, out lenght);
            // A failed query or a null buffer is reported as not running on a terminal server.
            if (!res || buffer == IntPtr.Zero) return false;
            // The value is copied out before WTSFreeMemory, since the buffer must not be read
            // after it is freed.
            returnValue = Marshal.ReadInt16(buffer);
            WTSFreeMemory(buffer);
            if (returnValue == 1) return true;
            if (returnValue == 2) return true;
            return false;
        }


        public static int GetTerminalServerSessionID()
        {
            IntPtr buffer = System.IntPtr.Zero;
            uint lenght;
            bool res = WTSQuerySessionInformation(System.IntPtr.Zero, IsTerminalServer.SERVER_CURRENT, WtsInfoClass.SessionIdInfo, out buffer, out lenght);
            // The session id is read as a 32-bit integer from the start of the buffer.
            int result = Marshal.ReadInt32(buffer);
            WTSFreeMemory(buffer);
            return result;

        }

        public static string GetTerminalServerClientNameWTSAPI()
        {
            IntPtr buffer = System.IntPtr.Zero;
            uint lenght;
            string returnString = "";
            try
            {
                bool res = WTSQuerySessionInformation(System.IntPtr.Zero, -1, WtsInfoClass.ClientName, out buffer, out lenght);
                // The import has no CharSet, so it resolves to the ANSI entry point and the buffer
                // holds an ANSI string, matching PtrToStringAnsi.
                returnString = Marshal.PtrToStringAnsi(buffer);
            }
            finally
            {
                // The finally block frees the buffer even if marshalling the string throws.
                if (buffer != IntPtr.Zero) WTSFreeMemory(buffer);
            }
            return returnString;
        }

        public static int GetNumberOfInstances(out Hashtable appInstances)
        {
            appInstances = new Hashtable();
            // Element 0 is the program path; stripping the directory lets it be compared with
            // enumerated process names, which are bare file names.
            string appFileName = System.IO.Path.GetFileName(System.Environment.GetCommandLineArgs()[0]);
            // When the running file is GarmeFen.exe, the method returns 1 without enumerating,
            // and appInstances stays empty.
            bool localAppInstance = (string.Compare(appFileName, "GarmeFen.exe", StringComparison.CurrentCultureIgnoreCase) == 0);
            if (localAppInstance)
            {
                return 1;
            }
            ProcessInfo[] processes = GetAllAccountProcesses();

            for (int i = 0; i < processes.Length; i++)
            {
                // The match is case-insensitive under the current culture.
                if (string.Compare(processes[i].ProcessName, appFileName, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    // Keys combine session and PID, for example session 2 and PID 4120 give
                    // "2|4120|SysTray", so each process is counted once.
                    string procWindowSessionPid = processes[i].SessionId.ToString() + "|" + processes[i].PID.ToString() + "|SysTray";
                    if (!appInstances.Contains(procWindowSessionPid))
                    {
                        appInstances.Add(procWindowSessionPid, processes[i]);
                    }
                }
            }
            // The running process itself is included when it appears in the enumeration.
            return appInstances.Count;
        }

        /// <summary>
        /// Retrieves a Snapshot of all running processes across all user sessions in Terminal Server.
        /// </summary>

        [System.Security.SecuritySafeCritical]
        public static ProcessInfo[] GetAllAccountProcesses()
        {
            List<ProcessInfo> processList = new List<ProcessInfo>();
            IntPtr serverHandle = IntPtr.Zero;
            int processCount = -1;
            IntPtr hRuntime = IntPtr.Zero;
            serverHandle = IntPtr.Zero;
            try
            {
                bool returnVal = WTSEnumerateProcessesW(serverHandle, 0, 1, ref hRuntime, ref processCount);
                if (returnVal)
                {
                    IntPtr lpCurrent = hRuntime;
                    for (int i = 0; i < processCount; i++)
                    {
                        // Each element is copied into a managed struct before its pointers are
                        // used.
                        WtsProcessInfo wtspi = (WtsProcessInfo)Marshal.PtrToStructure(lpCurrent, typeof(WtsProcessInfo));
                        string ownerdomain = "", owneruser = "";
                        SID_NAME_USE SidType = default(SID_NAME_USE);
                        string processName = Marshal.PtrToStringUni(wtspi.ProcessNamePointer);
                        GetProcessOwnerSid(wtspi.UserSidPointer, ref owneruser, ref ownerdomain, ref SidType);
                        processList.Add(new ProcessInfo(wtspi.SessionId, wtspi.ProcessId, processName, owneruser, ownerdomain, SidType.ToString()));
                        // Now move the pointer forward to the next element.
                        lpCurrent = (IntPtr)((ulong)lpCurrent + (uint)Marshal.SizeOf(typeof(WtsProcessInfo)));
                    }
                }
            }
            catch { }
            finally
            {

                if (hRuntime != IntPtr.Zero)
                    WTSFreeMemory(hRuntime);

                // Every call replaces the snapshot that the RetrieveProcessInfo overloads search.
                _AppProcessSnapshot = processList;
                _takenProcessSnapshot = true;
            }
            return processList.ToArray();
        }

        private static List<ProcessInfo> _AppProcessSnapshot = new List<ProcessInfo>();

        public static ProcessInfo RetrieveProcessInfo(string processname)
        {
            if (!_takenProcessSnapshot)
            {
                GetAllAccountProcesses();
            }
            ProcessInfo retValue = null;
            _ReturnThisProcessname = processname;
            // Find returns the first match or null when no process has that name.
            retValue = _AppProcessSnapshot.Find(_IsMatch);


            return retValue;
        }
        private static int _ReturnThisPid;
        public static ProcessInfo RetrieveProcessInfo(int pid)
        {
            if (!_takenProcessSnapshot)
            {
                GetAllAccountProcesses();
            }
            ProcessInfo retValue = null;
            _ReturnThisPid = pid;
            retValue = _AppProcessSnapshot.Find(_IsMatchPid);


            return retValue;
        }
        private static bool _IsMatch(ProcessInfo pi)
        {
            // string.Equals is ordinal and case-sensitive, unlike the comparison in
            // GetNumberOfInstances.
            bool ret = string.Equals(pi.ProcessName, _ReturnThisProcessname);
            return ret;
        }
        private static bool _IsMatchPid(ProcessInfo pi)
        {
            // The PID search key comes from the static _ReturnThisPid set just before Find.
            bool ret = pi.PID == _ReturnThisPid;
            return (ret);
        }

        [System.Security.SecuritySafeCritical]
        private static void GetProcessOwnerSid(IntPtr pUserSid, ref string owneruser, ref string ownerdomain, ref SID_NAME_USE SidType)
        {
            System.Text.StringBuilder name = new System.Text.StringBuilder(), domain = new System.Text.StringBuilder();
            int cchName = 0, cchReferencedDomainName = 0;
            SID_NAME_USE sidUse = default(SID_NAME_USE);

            // With zero-length buffers this first call only reports the required character counts
            // for name and domain in cchName and cchReferencedDomainName.
            bool returnValue = LookupAccountSidW(null, pUserSid, name, ref cchName, domain, ref cchReferencedDomainName, out sidUse);

            // The builders are sized to those counts so the second call can fill them.
            name = new System.Text.StringBuilder(cchName);
            domain = new System.Text.StringBuilder(cchReferencedDomainName);

            returnValue = LookupAccountSidW(null, pUserSid, name, ref cchName, domain, ref cchReferencedDomainName, out sidUse);

            owneruser = name.ToString();
            ownerdomain = domain.ToString();
            // sidUse comes from the second lookup, so a process whose SID cannot be resolved keeps
            // the default value 0.
            SidType = sidUse;
            return;
        }

        /// <summary>
        /// Sequential layout mirrors the native WTS_PROCESS_INFOW element; field order and types
        /// must match for PtrToStructure and the pointer stride.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WtsProcessInfo
        {
            public Int32 SessionId;
            public Int32 ProcessId;
            public IntPtr ProcessNamePointer;
            public IntPtr UserSidPointer;
        }



    }
}
