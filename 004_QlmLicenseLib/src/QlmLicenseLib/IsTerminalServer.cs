/*
 * Reports facts about the Windows Terminal Services session the process runs in, and lists the
 * local machine's processes with their owning accounts. Session queries go through
 * WTSQuerySessionInformation for the current session. The process list comes from
 * WTSEnumerateProcesses, with each process's SID resolved by LookupAccountSid.
 * GetAllAccountProcesses also fills a static cache that RetrieveProcessInfo searches;
 * RetrieveProcessInfo runs the enumeration first only if it has never run. GetNumberOfInstances
 * counts copies of the running executable, one per distinct account and session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace QlmLicenseLib
{
    public static class IsTerminalServer
    {
        /// <summary>
        /// Values start at 1 to mirror the native enumeration; ToString of the returned member
        /// becomes ProcessInfo.SIDType, such as "SidTypeUser".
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
        /// Values are positions, so the member order must match the native enumeration:
        /// WTSSessionId is 4, WTSClientName is 10 and WTSClientProtocolType is 16.
        /// </summary>
        private enum WTS_INFO_CLASS
        {
            WTSInitialProgram,
            WTSApplicationName,
            WTSWorkingDirectory,
            WTSOEMId,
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

        /// <summary>
        /// Field order and types mirror the native struct, and its marshalled size is the stride
        /// used to walk the enumerated array. ProcessName and UserSID point into the buffer that
        /// WTSEnumerateProcesses allocated, so they are usable only until WTSFreeMemory releases
        /// it.
        /// </summary>
        private struct WTS_PROCESS_INFO
        {
            public Int32 SessionID;
            public Int32 ProcessID;
            public IntPtr ProcessName;
            public IntPtr UserSID;
        }

        [DllImport("wtsapi32.dll", EntryPoint = "WTSEnumerateProcessesW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool WTSEnumerateProcesses(IntPtr hServer, int Reserved, int Version, ref IntPtr ppProcessInfo, ref int pCount);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern void WTSFreeMemory(IntPtr pMemory);

        [DllImport("advapi32.dll", EntryPoint = "LookupAccountSidW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupAccountSid(
            string lpSystemName,
            IntPtr lpSid,
            StringBuilder lpName,
            ref int cchName,
            StringBuilder lpReferencedDomainName,
            ref int cchReferencedDomainName,
            out SID_NAME_USE lpUse);

        /// <summary>
        /// With no CharSet the ANSI default applies, so the call binds to the ANSI export and
        /// string results come back as single-byte text, which is why the client name is read with
        /// PtrToStringAnsi.
        /// </summary>
        [DllImport("Wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(
  System.IntPtr hServer, int sessionId, WTS_INFO_CLASS wtsInfoClass, out System.IntPtr ppBuffer,
  out uint pBytesReturned);

        public static bool IsRunningOnTerminalServer()
        {
            IntPtr buff = System.IntPtr.Zero;
            uint pBytesReturned;

            // currentId is -1, which asks about the session of the calling process. A failed
            // query counts as a local session.
            if (!WTSQuerySessionInformation(IntPtr.Zero, currentId, WTS_INFO_CLASS.WTSClientProtocolType, out buff, out pBytesReturned))
                return false;
            // The protocol type is a two-byte value.
            Int32 getInt = Marshal.ReadInt16(buff);
            WTSFreeMemory(buff);
            // Protocol type 0 is the console, so a local console session returns false; 1 and 2
            // are the remote protocol codes.
            if (getInt == 1 || getInt == 2)
                return true;
            return false;
        }

        public static int GetTerminalServerSessionID()
        {
            IntPtr buff = System.IntPtr.Zero;
            uint pBytesReturned;
            WTSQuerySessionInformation(IntPtr.Zero, currentId, WTS_INFO_CLASS.WTSSessionId, out buff, out pBytesReturned);
            int sessionId = Marshal.ReadInt32(buff);
            WTSFreeMemory(buff);
            return sessionId;
        }

        public static string GetTerminalServerClientNameWTSAPI()
        {
            IntPtr buff = System.IntPtr.Zero;
            uint pBytesReturned;
            String name = "";
            try
            {
                WTSQuerySessionInformation(IntPtr.Zero, -1, WTS_INFO_CLASS.WTSClientName, out buff, out pBytesReturned);
                // The buffer holds ANSI text because the import uses the default character set.
                name = Marshal.PtrToStringAnsi(buff);
            }
            finally
            {
                // Runs even if marshalling throws, so the native buffer is released on every path
                // that got one.
                if (buff != IntPtr.Zero)
                    WTSFreeMemory(buff);
                buff = IntPtr.Zero;
            }
            return name;
        }

        public static int GetNumberOfInstances(out System.Collections.Hashtable appInstances)
        {
            int count = 0;
            ProcessInfo pi;
            appInstances = new System.Collections.Hashtable();
            // The first command-line argument is the executable path, and only its file name is
            // kept because WTS process names hold the bare file name.
            String appName = Path.GetFileName(System.Environment.GetCommandLineArgs()[0]);
            // This one executable name short-circuits to 1 without enumerating, leaving
            // appInstances empty.
            if (String.Compare(appName,"DXLEngine.exe",true)==0) return 1;
            ProcessInfo[] PInfos = GetAllAccountProcesses();
            for (; count < PInfos.Length; count++)
            {
                pi = PInfos[count];
                if (String.Compare(pi.ProcessName, appName, true) == 0)
                {
                    // Instances are keyed by account and session, so two copies run by one user in
                    // session 1 plus one copy in session 2 give two entries, not three.
                    string UniqueLicenseKeyForAppInstance = string.Format("Account={0};SessionID={1}", pi.Account, pi.SessionId);
                    if (!appInstances.ContainsKey(UniqueLicenseKeyForAppInstance))
                        appInstances.Add(UniqueLicenseKeyForAppInstance, pi);
                }
            }
            // The count of distinct keys is returned, not the loop index, which ends at the total
            // number of processes.
            return appInstances.Count;
        }

        [SecuritySafeCritical]
        public static ProcessInfo[] GetAllAccountProcesses()
        {
            List<ProcessInfo> result = new List<ProcessInfo>();
            IntPtr pLogonSID = IntPtr.Zero;
            int winSidLength = 0; 
            try
            {
                IntPtr server = IntPtr.Zero;
                // A zero server handle means the local machine, and version must be 1. On success
                // pLogonSID receives the start of the array and winSidLength its element count.
                if (WTSEnumerateProcesses(server, 0, 1, ref pLogonSID, ref winSidLength))
                {
                    IntPtr current = pLogonSID;
                    for (int i = 0; i < winSidLength; i++)
                    {
                        WTS_PROCESS_INFO wtsProcInfo =
                            (WTS_PROCESS_INFO)Marshal.PtrToStructure(current, typeof(WTS_PROCESS_INFO));
                        int pid = wtsProcInfo.ProcessID;
                        int itemsessionid = wtsProcInfo.SessionID;
                        string account = "";
                        string domain = "";
                        SID_NAME_USE sidtype = 0;
                        string processname;
                        // The W entry point returns UTF-16 names, and PtrToStringAuto copies them
                        // into a managed string, so the name outlives the native buffer.
                        String str = Marshal.PtrToStringAuto(wtsProcInfo.ProcessName);
                        // The SID is resolved inside the loop because it points into the native
                        // buffer freed in the finally block.
                        GetAccountInformation(wtsProcInfo.UserSID, ref account, ref domain, ref sidtype);

                        processname = str;
                        result.Add(new ProcessInfo(pid, itemsessionid, processname, account, domain, sidtype.ToString()));
                        // Moves to the next array element by the marshalled struct size.
                        current = new IntPtr(current.ToInt64() + Marshal.SizeOf(typeof(WTS_PROCESS_INFO)));
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Any exception in the loop is swallowed, and this block still frees the buffer
                // and caches whatever was gathered, so a partial or empty list is returned.
                if (pLogonSID != IntPtr.Zero)
                    WTSFreeMemory(pLogonSID);

                // The flag is set even when enumeration failed, so RetrieveProcessInfo will not
                // retry on its own and then finds nothing.
                processinfos = result;
                isinitialized = true;
            }
            return result.ToArray();
        }

        /// <summary>
        /// A session id of -1 asks about the session of the calling process.
        /// </summary>
        private static int currentId = -1;
        private static List<ProcessInfo> processinfos = new List<ProcessInfo>();
        /// <summary>
        /// Searches the snapshot cached by the last enumeration, which is not refreshed here once
        /// taken. The match is exact and case-sensitive, and Find returns the first match or null.
        /// </summary>
        public static ProcessInfo RetrieveProcessInfo(string processname)
        {
            if (!isinitialized)
            {
                GetAllAccountProcesses();
            }
            searchprocessname = processname;
            return processinfos.Find((a) => { return a.ProcessName.Equals(searchprocessname) == true; });
        }

        /// <summary>
        /// Uses the same cached snapshot as the name lookup and returns the first process with this
        /// id, or null.
        /// </summary>
        public static ProcessInfo RetrieveProcessInfo(int pid)
        {
            if (!isinitialized)
            {
                GetAllAccountProcesses();
            }
            searchpid = pid;
            return processinfos.Find((a) => { return a.Pid.Equals(searchpid) == true; });
        }

        /// <summary>
        /// Resolves the SID on the local machine, since the system name is null, and writes the
        /// account name, domain and SID type into the ref arguments.
        /// </summary>
        [SecuritySafeCritical]
        private static void GetAccountInformation(IntPtr SID, ref string account, ref string domain, ref SID_NAME_USE _type)
        {
            StringBuilder sbname = new StringBuilder();
            StringBuilder sbdomain = new StringBuilder();
            int cb_name = 0, cb_domain = 0;
            SID_NAME_USE type = 0;
            // use a first call to get the sizes required
            LookupAccountSid(null, SID, sbname, ref cb_name, sbdomain, ref cb_domain, out type);
            // create the right sized buffers
            sbname = new StringBuilder(cb_name);
            sbdomain = new StringBuilder(cb_domain);
            // and read the full information, now we have the right sizes
            LookupAccountSid(null, SID, sbname, ref cb_name, sbdomain, ref cb_domain, out type);
            account = sbname.ToString();
            domain = sbdomain.ToString();
            _type = type;
        }

        private static int searchpid;
        private static string searchprocessname;
        /// <summary>
        /// Becomes true after the first call to GetAllAccountProcesses, whether or not the
        /// enumeration succeeded.
        /// </summary>
        static bool isinitialized = false;
    }

    /// <summary>
    /// Read-only snapshot of one enumerated process, holding its id, session, executable name and
    /// owning account details.
    /// </summary>
    public class ProcessInfo
    {
        public ProcessInfo(int pid, int sessionid, string processname, string account, string domain, string sidtype)
        {
            this.pid = pid;
            this.sessionid = sessionid;
            this.processname = processname;
            this.account = account;
            this.domain = domain;
            this.sidtype = sidtype;
        }

        [System.ComponentModel.Description("Processus ID.")]
        public int Pid { get { return pid; } }
        [System.ComponentModel.Description("ID de la session.")]
        public int SessionId { get { return sessionid; } }
        [System.ComponentModel.Description("Nom du processus.")]
        public string ProcessName { get { return processname; } }
        [System.ComponentModel.Description("Compte parent.")]
        public string Account { get { return account; } }
        [System.ComponentModel.Description("Domaine parent.")]
        public string Domain { get { return domain; } }
        [System.ComponentModel.Description("Type du SID.")]
        public string SIDType { get { return sidtype; } }
        int pid;
        int sessionid;
        string processname;
        string account;
        string domain;
        string sidtype;
    }
}
