/*
 * Reports facts about the current Windows Remote Desktop session and about the processes on the
 * local server. It does this through P/Invoke calls into wtsapi32 and advapi32.
 * GetAllAccountProcesses walks the native process array, resolves each owner SID into an account
 * and a domain, and wraps each entry in a ProcessInfo. It stores the resulting list in a static
 * cache. The RetrieveProcessInfo overloads fill that cache on first use and then search it with
 * predicates. The predicates read per-thread search fields. GetNumberOfInstances counts running
 * copies of the current executable, one per account and session.
 */
using System;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public static class IsTerminalServer
    {
        #region Structures
        /// <summary>
        /// Mirrors the native SID_NAME_USE numbering, so the explicit values must stay as they are
        /// because LookupAccountSid writes these integers directly.
        /// </summary>
        internal enum SID_NAME_USE
        {
            SidTypeUser = 1,
            SidTypeGroup = 2,
            SidTypeDomain = 3,
            SidTypeAlias = 4,
            SidTypeWellKnownGroup = 5,
            SidTypeDeletedAccount = 6,
            SidTypeInvalid = 7,
            SidTypeUnknown = 8,
            SidTypeComputer = 9
        }
        /// <summary>
        /// PtrToStructure maps this struct field by field in declaration order, so the order and
        /// types must match the native WTS_PROCESS_INFO entry layout.
        /// </summary>
        private struct WtsProcessInfo
        {
            public int SessionId;
            public int ProcessId;
            public IntPtr ProcessNamePointer;
            public IntPtr UserSidPointer;
        }

        //WTSEnumerateProcesses ->  Retrieves information about the active processes on a specified Remote Desktop Session Host (RD Session Host) server.
        //WTSFreeMemory -> Frees memory allocated by a Remote Desktop Services function.

        private enum WtsInfoClass
        {
            /// <summary>
            /// The members have no explicit values and are passed to WTSQuerySessionInformation as
            /// their ordinals, so inserting or reordering entries would query a different class.
            /// </summary>
            WTSInitialProgram,
            WTSApplicationName,
            WTSWorkingDirectory,
            WTSOemId,
            WTSSessionId,
            WTSUserName,
            WTSWinStationName,
            WTSDomainName,
            WTSConnectState,
            WTSClientBuildNumber,
            WTSClientName,
            WTSClientDirectory,
            WTSClientProductId,
            WTSClientHardwareId,
            WTSClientAddress,
            WTSClientDisplay,
            WTSClientProtocolType,
            WTSIdleTime,
            WTSLogonTime,
            WTSIncomingBytes,
            WTSOutgoingBytes,
            WTSIncomingFrames,
            WTSOutgoingFrames,
            WTSClientInfo,
            WTSSessionInfo
        }
        #endregion
        const int WTS_CURRENT_SERVER_HANDLE = 0;
        /// <summary>
        /// Passed with a zero server handle to query the session that the calling process belongs
        /// to.
        /// </summary>
        private static int WTS_CURRENT_SESSION = -1;
        /// <summary>
        /// Set by every call to GetAllAccountProcesses, so the RetrieveProcessInfo overloads
        /// enumerate at most once unless that method is called again directly.
        /// </summary>
        private static bool gotprocesslist = false;
        private static List<ProcessInfo> ProcessList = new List<ProcessInfo>();
        /// <summary>
        /// ThreadStatic gives each thread its own copy, so a value set before Find is the one the
        /// predicate reads on that thread.
        /// </summary>
        [ThreadStatic]
        private static string searchProcessName;
        [ThreadStatic]
        private static int searchPid;
        
        #region Dllimport
        [DllImport("wtsapi32.dll", EntryPoint = "WTSEnumerateProcessesW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WTSEnumerateProcesses(IntPtr hServer, int Reserved, int Version, ref IntPtr ppProcessInfo, ref int pCount);
        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern void WTSFreeMemory(IntPtr pMemory);
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupAccountSid(string lpSystemName, IntPtr lpSid, System.Text.StringBuilder lpName, ref Int32 cchName, System.Text.StringBuilder lpReferencedDomainName, ref Int32 cchReferencedDomainName, out SID_NAME_USE psUse);
        [DllImport("Wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WtsInfoClass wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);
        #endregion
        public static bool IsRunningOnTerminalServer()
        {
            //Return a bool value if application is running on a RDSH (Remote Desktop Services Host)
            IntPtr buffer = IntPtr.Zero;
            // A failed query leaves SessionProtocol at 0, and the method returns false before
            // reading the buffer.
            uint ReturnedBytes; int SessionProtocol = 0;
            //Query WTS for the Client Protocol
            if (!WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.WTSClientProtocolType, out buffer, out ReturnedBytes))
            {
                return false;
            }
            // The buffer holds the protocol type as a 16-bit value.
            SessionProtocol = Marshal.ReadInt16(buffer);
            WTSFreeMemory(buffer);

            //Protocol type 1 or 2 is indicative of a remote session
            if (SessionProtocol == 2 || SessionProtocol == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static int GetTerminalServerSessionID() //Get the Windows session ID for SessionContext
        {
            IntPtr buffer = IntPtr.Zero;
            uint ReturnedBytes;
            //Query WTS to retrieve the Session Id
            WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.WTSSessionId, out buffer, out ReturnedBytes);
            int SessionId = Marshal.ReadInt32(buffer);
            WTSFreeMemory(buffer);
            return SessionId; //return retrieved session number.
        }
        public static string GetTerminalServerClientNameWTSAPI()
        {
            //Get the Client Name assigned in mstsc.exe to log client in at target
            IntPtr buffer = IntPtr.Zero;
            uint ReturnedBytes;
            string ClientIdentity = "";
            try
            {
                // Passes -1 directly, the same value as WTS_CURRENT_SESSION, so the name belongs
                // to the calling session.
                WTSQuerySessionInformation(IntPtr.Zero, -1, WtsInfoClass.WTSClientName, out buffer, out ReturnedBytes);
                //Query WTS to retrieve the client name.
                return ClientIdentity = Marshal.PtrToStringAnsi(buffer);
            }
            finally
            {
                // The finally block frees the native buffer even after the string has been copied
                // for the return value.
                if (buffer != IntPtr.Zero) { WTSFreeMemory(buffer); }
                buffer = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Counts distinct account and session pairs that run a process whose name matches this
        /// executable's file name, ignoring case. For example, two copies run by bob in session 2
        /// and one in session 3 give the keys "bob_2" and "bob_3", so the count is 2. The duplicate
        /// in session 2 is skipped by the Contains check.
        /// </summary>
        public static int GetNumberOfInstances(out Hashtable appInstances)
        {
            appInstances = new Hashtable();
            // Element 0 of the command-line arguments is the program path, and GetFileName reduces
            // it to the bare file name used for matching.
            string mainModule = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);
            // When the module name is Idle, the method returns 1 with an empty table and does not
            // enumerate processes.
            if (string.Compare(mainModule, "Idle", true) == 0)
                return 1;
            ProcessInfo[] processes = GetAllAccountProcesses();
            int i = 0; string instancekey; int returnint = 1;
            while (i < processes.Length)
            {
                if (string.Compare(processes[i].ProcessName, mainModule, true) == 0) { returnint = 1; } else { returnint = 0; }
                if (returnint == 1)
                { instancekey = processes[i].Account + "_" + processes[i].SessionId;
                    if (!appInstances.Contains(instancekey))
                    { appInstances.Add(instancekey, processes[i]); }
                }
                i += 1;
            }
            return appInstances.Count; //value 0 means no appication instances
        }
        [System.Security.SecuritySafeCritical]
        public static ProcessInfo[] GetAllAccountProcesses()
        {
            IntPtr pprocessInfo = System.IntPtr.Zero;
            Int32 countOfProcesses;
            List<ProcessInfo> ProcessInfoList = new List<ProcessInfo>();
            try
            {
                pprocessInfo = System.IntPtr.Zero;
                countOfProcesses = -1;
                // Version 1 and Reserved 0 are the values the native call expects. On success,
                // pprocessInfo points to countOfProcesses contiguous entries.
                if (WTSEnumerateProcesses(System.IntPtr.Zero, 0, 1, ref pprocessInfo, ref countOfProcesses) == true)
                {
                    IntPtr currentProcessInfo = pprocessInfo;
                    for (int i = 0; i < countOfProcesses; ++i)
                    {
                        var processInfo = (WtsProcessInfo)Marshal.PtrToStructure(currentProcessInfo, typeof(WtsProcessInfo));
                        int iPid = processInfo.ProcessId;
                        int iSessionId = processInfo.SessionId;
                        string Domain = "";
                        string Account = "";
                        SID_NAME_USE SIDType = new SID_NAME_USE();
                        string strProcessName = Marshal.PtrToStringUni(processInfo.ProcessNamePointer);
                        //Resolve the Domain, Account and SID
                        GetLsaAccountDomainSid(processInfo.UserSidPointer, ref Account, ref Domain, ref SIDType);
                        ProcessInfoList.Add(new ProcessInfo(iPid, iSessionId, strProcessName, Account, Domain, SIDType.ToString()));
                        // Moves to the next entry by the managed size of the struct. The address
                        // is converted through long so that 64-bit addresses are not truncated.
                        currentProcessInfo = (IntPtr)((long)currentProcessInfo + Marshal.SizeOf(typeof(WtsProcessInfo)));
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Any exception inside the loop is swallowed. The native array is still freed
                // here, and the entries read so far are kept.
                if (pprocessInfo != System.IntPtr.Zero) { WTSFreeMemory(pprocessInfo); }
                // The cache is replaced even when enumeration failed, so it may hold an empty or
                // partial list that later lookups will not refresh.
                ProcessList = ProcessInfoList; gotprocesslist = true;
            }
            return ProcessInfoList.ToArray();
        }
        public static ProcessInfo RetrieveProcessInfo(string processname)
        {
            // Uses the cached snapshot, so a process started after the first enumeration is not
            // found. Find returns null when no entry matches.
            if (!gotprocesslist) { GetAllAccountProcesses(); }
            // The search values live in per-thread static fields read by the predicates.
            searchProcessName = processname;
            return ProcessList.Find(PredicateProcessName);
        }
        public static ProcessInfo RetrieveProcessInfo(int pid)
        {
            if (!gotprocesslist) { GetAllAccountProcesses(); }
            // Sets this thread's search value before Find invokes PredicateProcessId.
            searchPid = pid;
            return ProcessList.Find(PredicateProcessId);
        }
        [System.Security.SecuritySafeCritical]
        private static void GetLsaAccountDomainSid(IntPtr SID, ref string account, ref string domain, ref SID_NAME_USE siduse)
        {
            StringBuilder Name = new StringBuilder();
            // The initial value of Use is a placeholder, because the out parameter is always
            // assigned by the call.
            StringBuilder Domain = new StringBuilder(); int nameLength = 0; int DomainLength = 0; var Use = SID_NAME_USE.SidTypeUser;
            LookupAccountSid(null, SID, Name, ref nameLength, Domain, ref DomainLength, out Use);
            Name = new StringBuilder(nameLength);
            Domain = new StringBuilder(DomainLength);
            LookupAccountSid(null, SID, Name, ref nameLength, Domain, ref DomainLength, out Use);
            account = Name.ToString();
            domain = Domain.ToString();
            siduse = Use;
        }
        private static bool PredicateProcessName(ProcessInfo i)
        {
            // The comparison here is ordinal and case-sensitive, unlike the case-insensitive match
            // used in GetNumberOfInstances.
            return string.Equals(i.ProcessName, searchProcessName);
        }
        private static bool PredicateProcessId(ProcessInfo i)
        {
            return i.Pid.Equals(searchPid);
        }
    }
    /// <summary>
    /// An immutable snapshot of one process entry. SIDType holds the enum member name, such as
    /// "SidTypeUser", and not the number.
    /// </summary>
    public class ProcessInfo
    {
        private int pid;
        private int sessionId;
        private string processName;
        private string account;
        private string domain;
        private string sidType;
        [Description("Processus ID.")]
        public int Pid { get { return pid; } }
        [Description("ID de la session.")]
        public int SessionId { get { return sessionId; } }
        [Description("Nom du processus.")]
        public string ProcessName { get { return processName; } }
        [Description("Compte parent.")]
        public string Account { get { return account; } }
        [Description("Domaine parent.")]
        public string Domain { get { return domain; } }
        [Description("Type du SID.")]
        public string SIDType { get { return sidType; } }
        public ProcessInfo(int pid, int sessionid, string processname, string account, string domain, string sidtype)
        { this.pid = pid; this.processName = processname; this.account = account; this.domain = domain; this.sessionId = sessionid; this.sidType = sidtype; }
    }
}
