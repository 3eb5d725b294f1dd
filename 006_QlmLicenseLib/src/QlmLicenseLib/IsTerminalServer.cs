using System;
using System.Security;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class will help you to know some things about sessions.
    /// </summary>
    public static class IsTerminalServer
    {
        #region Private_vars
        /// <summary>
        /// Passed as the session ID argument, not as a server handle; -1 asks the WTS API for the
        /// session of the calling process.
        /// </summary>
        private static int WTS_CURRENT_SERVER_HANDLE = -1;
        /// <summary>
        /// Cache filled by GetAllAccountProcesses and searched by RetrieveProcessInfo; every
        /// enumeration replaces it with a new list.
        /// </summary>
        private static List<ProcessInfo> pinfo = new List<ProcessInfo>();
        #endregion
        #region Enums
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
        /// Field order and sizes must match the native WTS_PROCESS_INFO layout, because the
        /// enumeration loop reads entries with PtrToStructure and steps by Marshal.SizeOf of this
        /// struct.
        /// </summary>
        private struct WtsProcessInfo
        {
            public int SessionId;
            public int ProcessId;
            public IntPtr ProcessNamePointer;
            public IntPtr SidPointer;
        }
        /// <summary>
        /// Values map by position onto the native WTS_INFO_CLASS, so members must not be reordered
        /// or inserted.
        /// </summary>
        private enum WtsInfoClass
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
        #endregion

        #region Imports
        /// <summary>
        /// Reserved must be 0 and Version 1, which is the version whose record layout
        /// WtsProcessInfo mirrors.
        /// </summary>
        [DllImport("wtsapi32.dll", EntryPoint = "WTSEnumerateProcessesW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool WTSEnumerateProcesses(
        IntPtr pServer,
        [MarshalAs(UnmanagedType.U4)] Int32 Reserved,
        [MarshalAs(UnmanagedType.U4)] Int32 Version,
        ref IntPtr ppProcessInfo,
        ref Int32 pCount);
        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern void WTSFreeMemory(IntPtr pMemory);
        [DllImport("advapi32.dll", EntryPoint = "LookupAccountSidW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupAccountSid(
            string lpSystemName,
            IntPtr Sid,
            System.Text.StringBuilder lpName,
            ref int cchName,
            System.Text.StringBuilder ReferencedDomainName,
            ref int cchReferencedDomainName,
            out SID_NAME_USE peUse);
        [DllImport("Wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WtsInfoClass wtsInfoClass, out System.IntPtr ppBuffer, out uint pBytesReturned);
        #endregion

        /// <summary>
        /// Checks wether the current process is running under Terminal Services or in a console.
        /// </summary>
        /// <returns>true when the current process runs under Terminal Services and false when the process is running in a console.</returns>
        public static bool IsRunningOnTerminalServer()
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned;
            // Query the client protocol type of the WTS API.
            bool success = WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SERVER_HANDLE, WtsInfoClass.ClientProtocolType, out buffer, out bytesReturned);
            if (!success)
                return false;
            // The protocol type comes back as a 16-bit number where 0 is the console, 1 is ICA
            // and 2 is RDP, so any non-zero value in that set counts as remote.
            int remote = System.Runtime.InteropServices.Marshal.ReadInt16(buffer);
            WTSFreeMemory(buffer);
            return (remote == 1 || remote == 2);        
        }
        /// <summary>
        /// Returns the Terminal Services session ID or -1 if there was a problem.
        /// </summary>
        /// <returns>The session ID of the current process.</returns>
        public static int GetTerminalServerSessionID()
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned;
            // Query the WTSSessionId property of the WTS API.
            bool success = WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SERVER_HANDLE, WtsInfoClass.SessionIdInfo, out buffer, out bytesReturned);
            // The session ID is read as the first 32-bit integer of the returned buffer.
            int remote = System.Runtime.InteropServices.Marshal.ReadInt32(buffer);
            WTSFreeMemory(buffer);
            return remote;
        }
        /// <summary>
        /// Returns the Terminal Services client name or an empty string if running in the console or there was a problem.
        /// </summary>
        /// <returns> string that contains the client name.</returns>
        public static string GetTerminalServerClientNameWTSAPI()
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned;
            String clientName = "";
            try
            {

                // Query the WTSClientName property of the WTS API.
                bool success = WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SERVER_HANDLE, WtsInfoClass.ClientName, out buffer, out bytesReturned);

                clientName = Marshal.PtrToStringAnsi(buffer);
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                    WTSFreeMemory(buffer);
                buffer = IntPtr.Zero;
            }

            return clientName;
        }
        /// <summary>
        /// This method will retrieve the numbers of instances the same program is 
        /// actually running using the System.Diagnotics namespace and the Process class.
        /// </summary>
        /// <param name="appInstances">Returns a collection with information about the same processes actually running</param>
        /// <returns>Number of instances</returns>
        public static int GetNumberOfInstances(out System.Collections.Hashtable appInstances)
        {
            appInstances = new System.Collections.Hashtable();
            // Only the file name of argument 0 is kept, so the comparison below matches the
            // executable names that the process enumeration returns.
            string procName = System.IO.Path.GetFileName(System.Environment.GetCommandLineArgs()[0]);

            ProcessInfo[] processes;
            //Check whether this is an Web App or an Console or Win App
            if (String.Compare(procName,"w3wp.exe", true)==0)
                return 1;

            //if we are in terminal services, then retrive the same process 
            //so we can match from the other sessions
            processes = IsTerminalServer.GetAllAccountProcesses();
            // Process names are compared without regard to case, matching how Windows treats
            // executable names.
            foreach (ProcessInfo pi in processes)
            {
                if (string.Compare(pi.ProcessName, procName, true) == 0)
                {
                    /* check for duplicates */
                    string name = String.Format("{0}.{1}", pi.Account, pi.SessionId);
                    if (!appInstances.ContainsKey(name))
                        appInstances.Add(name, pi);
                }
            }
            // The count is of distinct account and session pairs, not of processes.
            return appInstances.Count;
        }

        /// <summary>
        /// This method will return all processes running in the machine.
        /// </summary>
        /// <returns>Processes information</returns>
        [SecuritySafeCritical]
        public static ProcessInfo[] GetAllAccountProcesses()
        {
            List<ProcessInfo> processes = new List<ProcessInfo>();

            //now invoke the API
            IntPtr pProcessInfo = IntPtr.Zero;
            int count = -1;
            IntPtr rememberpProcessInfo = IntPtr.Zero;

            try
            {
                // call WTS API to enum process information
                bool enumerated = WTSEnumerateProcesses(IntPtr.Zero, 0, 1, ref pProcessInfo, ref count);
                // The start of the buffer is kept because pProcessInfo is advanced in the loop,
                // and WTSFreeMemory needs the original address.
                rememberpProcessInfo = pProcessInfo;
                if (enumerated)
                {
                    // Each iteration reads one fixed-size record; with a 24-byte record, entry i
                    // sits at start + 24 * i.
                    for (int i = 0; i < count; i++)
                    {
                        WtsProcessInfo wtspi = new WtsProcessInfo();
                        wtspi = (WtsProcessInfo)Marshal.PtrToStructure(pProcessInfo, typeof(WtsProcessInfo));

                        int pid = wtspi.ProcessId;
                        int sessionid = wtspi.SessionId;

                        string account = "";
                        string domain = "";
                        SID_NAME_USE peUse = (SID_NAME_USE)0;

                        string pname = Marshal.PtrToStringAuto(wtspi.ProcessNamePointer);

                        // The SID pointer points into the enumeration buffer, so the account must
                        // be resolved before that buffer is freed in finally.
                        GetProcessAccount(wtspi.SidPointer, ref account, ref domain, out peUse);

                        processes.Add(new ProcessInfo(pid, sessionid, pname, account, domain, peUse.ToString()));

                        //move the pointer
                        pProcessInfo = new IntPtr(pProcessInfo.ToInt64() + Marshal.SizeOf(typeof(WtsProcessInfo)));
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                if (rememberpProcessInfo != IntPtr.Zero)
                {
                    WTSFreeMemory(rememberpProcessInfo);
                }
                // This runs even after an exception, so the cache then holds the processes read up
                // to that point and gotAllProcesses is set anyway.
                pinfo = processes;
                gotAllProcesses = true;
            }

            return processes.ToArray();
        }

        static bool gotAllProcesses = false;

        /// <summary>
        /// Use this method to retrieve a process account and domain
        /// </summary>
        /// <param name="processname">Process name without extension</param>
        /// <returns></returns>
        public static ProcessInfo RetrieveProcessInfo(string processname)
        {
            // The list is enumerated only once; later calls search that snapshot and do not see
            // processes started after it.
            if (!gotAllProcesses)
                GetAllAccountProcesses();

            // The search key goes through a per-thread static field because the Find predicate
            // takes no arguments.
            _processName = processname;
            // Names are compared exactly and with case, and Find returns null when no process
            // matches.
            ProcessInfo pi = pinfo.Find(LookForSingleProccess);

            return pi;
        }

        /// <summary>
        /// Use this method to retrieve a process account and domain
        /// </summary>
        /// <param name="pid">Process ID</param>
        /// <returns></returns>
        public static ProcessInfo RetrieveProcessInfo(int pid)
        {
            if (!gotAllProcesses)
                GetAllAccountProcesses();

            _pid = pid;
            // Returns null when no process in the snapshot has this ID.
            ProcessInfo pi = pinfo.Find(LookForSingleProccessByPid);

            return pi;
        }
        [ThreadStatic]
        static string _processName;
        [ThreadStatic]
        static int _pid;
        private static bool LookForSingleProccess(ProcessInfo p)
        {
            return (p.ProcessName.Equals(_processName) ? true : false);
        }
        private static bool LookForSingleProccessByPid(ProcessInfo p)
        {
            return (p.Pid.Equals(_pid) ? true : false);
        }
        [SecuritySafeCritical]
        private static void GetProcessAccount(IntPtr SID, ref string account, ref string domain, out SID_NAME_USE sid_type)
        {
            System.Text.StringBuilder name = new System.Text.StringBuilder();
            System.Text.StringBuilder domainname = new System.Text.StringBuilder();

            int cchname = 0;
            int cchdomainName = 0;

            SID_NAME_USE peUse = (SID_NAME_USE)0;

            // The first call passes zero lengths so the API fails and writes the needed buffer
            // sizes, including the terminator, into cchname and cchdomainName.
            LookupAccountSid(null, SID, name, ref cchname, domainname, ref cchdomainName, out peUse);
            // Buffers are created with the capacity reported by the first call, so the second call
            // can fill them.
            name = new StringBuilder(cchname);
            domainname = new StringBuilder(cchdomainName);

            LookupAccountSid(null, SID, name, ref cchname, domainname, ref cchdomainName, out peUse);

            account = name.ToString();
            domain = domainname.ToString();
            sid_type = peUse;
        }

    }

    /// <summary>
    /// Process structure output
    /// </summary>
    public class ProcessInfo
    {
        private int pid;
        private int sessionId;
        private string processName;
        private string account;
        private string domain;
        private string sidtype;
        /// <summary>
        /// Get process ID
        /// </summary>
        /// <value></value>
        [System.ComponentModel.Description("Processus ID.")]
        public int Pid { get { return pid; } }
        /// <summary>
        /// Get session ID
        /// </summary>
        [System.ComponentModel.Description("ID de la session.")]
        public int SessionId { get { return sessionId; } }
        /// <summary>
        /// Get process name
        /// </summary>
        [System.ComponentModel.Description("Nom du processus.")]
        public string ProcessName { get { return processName; } }
        /// <summary>
        /// Get parent account
        /// </summary>
        [System.ComponentModel.Description("Compte parent.")]
        public string Account { get { return account; } }
        /// <summary>
        /// Get parent domain
        /// </summary>
        [System.ComponentModel.Description("Domaine parent.")]
        public string Domain { get { return domain; } }
        /// <summary>
        /// Get si type
        /// </summary>
        [System.ComponentModel.Description("Type du SID.")]
        public string SIDType { get { return sidtype; } }

        /// <summary>
        /// Constructor to populate the class with information
        /// </summary>
        /// <param name="pid">Process name ID</param>
        /// <param name="sessionid">Session ID</param>
        /// <param name="processname">Process Name</param>
        /// <param name="account">Process Account</param>
        /// <param name="domain">Process Domain</param>
        /// <param name="sidtype">Process SID type</param>
        public ProcessInfo(int pid, int sessionid, string processname, string account, string domain, string sidtype)
        {
            this.pid = pid;
            this.sessionId = sessionid;
            this.processName = processname;
            this.account = account;
            this.domain = domain;
            this.sidtype = sidtype;
        }
    }
}
