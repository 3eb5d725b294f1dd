/*
 * Queries Windows Terminal Services and advapi32 about the calling session and the processes on
 * the local server, and resolves each process owner's SID to an account and domain name.
 * GetAllAccountProcesses enumerates the processes, caches the result in processList and sets
 * isTerminalService. The RetrieveProcessInfo overloads run that enumeration only on first use,
 * then place their search key in a static field that the private predicates read, so every caller
 * shares one cached snapshot and one search key. GetNumberOfInstances counts processes owned by
 * the current user, but returns 1 at once when the session is not remote.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Text;

namespace QlmLicenseLib
{
    public static class IsTerminalServer
    {
        /// <summary>
        /// The SID name type.
        /// </summary>
        internal enum SID_NAME_USE
        {
            /// <summary>
            /// The SID name is a user.
            /// </summary>
            SidTypeUser = 1,

            /// <summary>
            /// The SID name is a group.
            /// </summary>
            SidTypeGroup,

            /// <summary>
            /// The SID name is a domain.
            /// </summary>
            SidTypeDomain,

            /// <summary>
            /// The SID name is an alias.
            /// </summary>
            SidTypeAlias,

            /// <summary>
            /// The SID name is a well-known group.
            /// </summary>
            SidTypeWellKnownGroup,

            /// <summary>
            /// The SID name is a deleted account.
            /// </summary>
            SidTypeDeletedAccount,

            /// <summary>
            /// The SID name is invalid.
            /// </summary>
            SidTypeInvalid,

            /// <summary>
            /// The SID name is unknown.
            /// </summary>
            SidTypeUnknown,

            /// <summary>
            /// The SID name is for a computer.
            /// </summary>
            SidTypeComputer
        }

        /// <summary>
        /// Mirrors the native WTS_PROCESS_INFO record, so field order and types must not change:
        /// PtrToStructure reads it sequentially and the enumeration loop steps by its marshalled
        /// size. ProcessName and UserSid point into the API buffer, so they must be read before
        /// WTSFreeMemory runs.
        /// </summary>
        private struct WtsProcessInfo
        {
            public int SessionId;
            public int ProcessId;
            public IntPtr ProcessName;
            public IntPtr UserSid;
        }

        /// <summary>
        /// Passed as the info class to WTSQuerySessionInformation, so each number must match the
        /// native WTS_INFO_CLASS value; only SessionIdValue, ClientName and ClientProtocolType are
        /// queried here.
        /// </summary>
        internal enum WtsInfoClass
        {
            InitialProgram = 0,
            ApplicationName = 1,
            WorkingDirectory = 2,
            OEMId = 3,
            SessionIdValue = 4,
            UserName = 5,
            WinStationName = 6,
            DomainName = 7,
            ConnectState = 8,
            ClientBuildNumber = 9,
            ClientName = 10,
            ClientDirectory = 11,
            ClientProductId = 12,
            ClientHardwareId = 13,
            ClientAddress = 14,
            ClientDisplay = 15,
            ClientProtocolType = 16,
            IdleTime = 17,
            LogonTime = 18,
            IncomingBytes = 19,
            OutgoingBytes = 20,
            IncomingFrames = 21,
            OutgoingFrames = 22,
            ClientInfo = 23,
            SessionInfo = 24
        }

        /// <summary>
        /// On success ppProcessInfo points to pCount contiguous records allocated by the API, which
        /// must be released with WTSFreeMemory from the start address.
        /// </summary>
        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool WTSEnumerateProcessesW(
            IntPtr pServerName,
            int Reserved,
            int Version,
            ref IntPtr ppProcessInfo,
            ref Int32 pCount);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        static extern void WTSFreeMemory(IntPtr pMemory);

        /// <summary>
        /// Used in a two-call pattern: a first call with zero lengths reports the buffer sizes
        /// needed, and a second call fills buffers of those sizes.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LookupAccountSidW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool LookupAccountSid(
            string lpSystemName,
            IntPtr Sid,
            System.Text.StringBuilder lpName,
            ref int cchName,
            System.Text.StringBuilder ReferencedDomainName,
            ref int cchReferencedDomainName,
            out SID_NAME_USE peUse);

        /// <summary>
        /// ppBuffer receives API-allocated memory that callers hand back to WTSFreeMemory once they
        /// have read it.
        /// </summary>
        [DllImport("Wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool WTSQuerySessionInformation(
            System.IntPtr hServer,
            int sessionId,
            IsTerminalServer.WtsInfoClass wtsInfoClass,
            out System.IntPtr ppBuffer,
            out uint pBytesReturned);

        private const int WTS_CURRENT_SERVER_HANDLE = 0;

        /// <summary>
        /// Set to true by every GetAllAccountProcesses run, even one that failed, so the
        /// RetrieveProcessInfo overloads enumerate once and then keep searching that snapshot.
        /// </summary>
        private static bool isTerminalService = false;
        /// <summary>
        /// Search keys for is_ts_or_not and find_processinfo_pid; they are static, so concurrent
        /// searches overwrite each other's key.
        /// </summary>
        private static string processName = "";
        private static int pid;
        /// <summary>
        /// A session id of -1 asks the API about the session of the calling process.
        /// </summary>
        private static int WTS_CURRENT_SESSION = -1;

        private static List<ProcessInfo> processList = new List<ProcessInfo>();

        /// <summary>
        /// Determines whether the application is running on Windows Terminal Server.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if application is running on Windows Terminal Server; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsRunningOnTerminalServer()
        {
            IntPtr serverHandle = IntPtr.Zero;
            uint responseLength = 0;

            // IntPtr.Zero as the server handle means the local server.
            bool success = WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.ClientProtocolType, out serverHandle, out responseLength);
            if (!success)
                return false;
            // The buffer holds a 16-bit protocol code: 0 for the console, and 1 or 2 for a remote
            // protocol. A local console session therefore reads 0 and the method returns false.
            int test = Marshal.ReadInt16(serverHandle);
            WTSFreeMemory(serverHandle);

            return test == 1 || test == 2;
        }

        /// <summary>
        /// Return the session ID of the TS session.
        /// </summary> 
        /// <returns>
        /// The session ID of the current session.
        /// </returns>
        public static int GetTerminalServerSessionID()
        {
            IntPtr serverHandle = IntPtr.Zero;
            uint responseLength = 0;
            int retValue = 0;

            bool success = WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.SessionIdValue, out serverHandle, out responseLength);
            // The buffer holds the 32-bit session id.
            retValue = Marshal.ReadInt32(serverHandle);
            WTSFreeMemory(serverHandle);
            return retValue;
        }

        /// <summary>
        /// For terminal server clients return the client name
        /// Note it can be spoofed - but does give a clue as to who it was launched by
        /// </summary> 
        /// <returns>
        /// If it is Terminal server then the client name else an empty string
        /// </returns>
        public static String GetTerminalServerClientNameWTSAPI()
        {
            IntPtr serverHandle = IntPtr.Zero;
            string windowServerNameQ = "";
            uint responseLength = 0;


            try
            {
                // The finally block releases the API buffer even when the conversion throws; the
                // name must be converted before that release.
                WTSQuerySessionInformation(IntPtr.Zero, -1, WtsInfoClass.ClientName, out serverHandle, out responseLength);
                windowServerNameQ = ProcessNameUtilities.bstr_to_string(serverHandle);

            }
            finally
            {
                if (serverHandle != IntPtr.Zero)
                    WTSFreeMemory(serverHandle);
                serverHandle = IntPtr.Zero;
            }
            return windowServerNameQ;
        }

        /// <summary>
        /// Keeps processes whose owner SID matches the current user's SID, ignoring case, and
        /// stores them under name plus SID. A repeated key keeps only its first process, so two
        /// processes with the same name and owner SID count once.
        /// </summary>
        public static int GetNumberOfInstances(out Hashtable appInstances)
        {
            string user_sid;
            bool diff_sid = true;
            ProcessInfo[] info;


            string label;
            appInstances = new Hashtable();
            if (IsRunningOnTerminalServer() == true)
            {
                WindowsIdentity current = WindowsIdentity.GetCurrent();
                user_sid = current.User.ToString();
                info = GetAllAccountProcesses();
            }
            else
            {
                // appInstances stays empty on this path.
                return 1; // if current process is not running as a TS.
            }

            foreach (ProcessInfo element in info)
            {
                diff_sid = String.Compare(ProcessNameUtilities.get_process_owner_sid(element), user_sid, true) != 0;

                if (!diff_sid)
                {
                    label = String.Concat(element.get_name(), element.get_sid());

                    if (!appInstances.Contains(label))
                        appInstances.Add(label, element);
                }
            }

            return appInstances.Count;
        }

        /// <summary>
        /// Builds ProcessInfo records for every process the enumeration returns. Any exception is
        /// swallowed, and the records collected up to that point are returned. The finally block
        /// frees the buffer, replaces the cached processList and marks the cache as filled.
        /// </summary>
        [SecuritySafeCriticalAttribute]
        public static ProcessInfo[] GetAllAccountProcesses()
        {
            List<ProcessInfo> pInfo = new List<ProcessInfo>();
            IntPtr pProcessInfo = IntPtr.Zero;
            int pCount = -1;
            IntPtr pProcessInfoStart = IntPtr.Zero;
            try
            {
                IntPtr serverHandle = IntPtr.Zero;
                bool ret = WTSEnumerateProcessesW(
                            serverHandle,
                            0,
                            1,
                            ref pProcessInfo,
                            ref pCount);
                // The loop advances pProcessInfo, so the original address is kept for
                // WTSFreeMemory.
                pProcessInfoStart = pProcessInfo;

                if (ret)
                {
                    for (int i = 0; i < pCount; i++)
                    {
                        WtsProcessInfo wts_pi = (WtsProcessInfo)Marshal.PtrToStructure(pProcessInfo, typeof(WtsProcessInfo));
                        // Steps by the marshalled record size: two ints plus two pointers come to
                        // 24 bytes in a 64-bit process and 16 bytes in a 32-bit one.
                        pProcessInfo = (IntPtr)((long)pProcessInfo + Marshal.SizeOf(typeof(WtsProcessInfo)));

                        String DomainName = "";
                        String AccountName = "";
                        SID_NAME_USE sidUse = 0;

                        String name = ProcessNameUtilities.bstr_to_string(wts_pi.ProcessName);
                        get_user_account_from_sid(wts_pi.UserSid, ref AccountName, ref DomainName, ref sidUse);

                        // The SID type is stored as its enum name, for example "SidTypeUser"; the
                        // initial value 0 has no name and would show as "0".
                        ProcessInfo pi = new ProcessInfo(wts_pi.ProcessId, wts_pi.SessionId, name, AccountName, DomainName, sidUse.ToString());
                        pInfo.Add(pi);
                    }
                }
            }
            catch
            {

            }
            finally
            {
                if (pProcessInfoStart != IntPtr.Zero)
                    WTSFreeMemory(pProcessInfoStart);
                processList = pInfo;
                isTerminalService = true;
            }

            return pInfo.ToArray();
        }

        /// <summary>
        /// The first LookupAccountSid call gets zero-length buffers, so it only reports the
        /// required lengths. The builders are then created with those capacities and the second
        /// call fills them, and the results are copied to the ref parameters.
        /// </summary>
        [SecuritySafeCriticalAttribute]
        private static void get_user_account_from_sid(IntPtr pSid, ref String AccountName, ref String DomainName, ref SID_NAME_USE sidUse)
        {
            StringBuilder Name2 = new StringBuilder();
            StringBuilder DomainName2 = new StringBuilder();
            int cchName2 = 0;
            int cchReferencedDomainName2 = 0;
            SID_NAME_USE peUse = 0;

            LookupAccountSid(null, pSid, Name2, ref cchName2, DomainName2, ref cchReferencedDomainName2, out peUse);
            Name2 = new StringBuilder(cchName2);
            DomainName2 = new StringBuilder(cchReferencedDomainName2);
            LookupAccountSid(null, pSid, Name2, ref cchName2, DomainName2, ref cchReferencedDomainName2, out peUse);

            AccountName = Name2.ToString();
            DomainName = DomainName2.ToString();
            sidUse = peUse;
        }

        /// <summary>
        /// Returns the first cached process whose name matches, ignoring case, or null when none
        /// matches, because List.Find returns the default value.
        /// </summary>
        public static ProcessInfo RetrieveProcessInfo(string processname)
        {
            if (!isTerminalService)
            {
                GetAllAccountProcesses();
            }
            // The key goes into a static field because the predicate is passed as a method group
            // and cannot capture the parameter.
            processName = processname;
            return processList.Find(is_ts_or_not);
        }

        /// <summary>
        /// Same caching as the name overload, but matches on process id; it returns null when no
        /// cached process has that id.
        /// </summary>
        public static ProcessInfo RetrieveProcessInfo(int pid)
        {
            if (!isTerminalService)
            {
                GetAllAccountProcesses();
            }
            IsTerminalServer.pid = pid;
            return processList.Find(find_processinfo_pid);
        }

        private static bool is_ts_or_not(ProcessInfo pinfo)
        {
            string str = pinfo.get_name();
            bool retValue = false;
            // Both sides are lowercased with the current culture before comparison.
            retValue = str.ToLower().Equals(processName.ToLower());
            return retValue;
        }

        private static bool find_processinfo_pid(ProcessInfo pinfo)
        {
            int str = pinfo.get_pid();
            bool retValue = false;
            // Compares against the id stored by RetrieveProcessInfo(int) just before Find runs.
            retValue = str == pid;
            return retValue;
        }

    }
}
