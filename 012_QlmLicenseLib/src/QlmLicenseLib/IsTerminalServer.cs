/// <summary>
/// How to detect if a user is using remote desktop, or is on a terminal Server
/// </summary>

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Security.Permissions;

namespace QlmLicenseLib
{
    /// <summary>
    /// Queries Windows Terminal Services through wtsapi32 for the current session's protocol type,
    /// session ID and client name. It also enumerates every process on the local server and
    /// resolves each owner SID to an account and domain through advapi32. GetAllAccountProcesses
    /// builds ProcessInfo records, replaces the shared static accountProcs list with them and sets
    /// isCached. The RetrieveProcessInfo overloads fill that cache on first use, then search it
    /// with predicates that read their target from static fields set just before the search.
    /// GetNumberOfInstances counts the distinct user and logon-session pairs running the current
    /// executable's image.
    /// </summary>
    public static class IsTerminalServer
    {
        /// <summary>
        /// Passed as the Reserved argument of WTSEnumerateProcesses; the server itself is given as
        /// IntPtr.Zero.
        /// </summary>
        private const int WTS_CURRENT_SERVER_HANDLE = 0;

        /// <summary>
        /// Once true, RetrieveProcessInfo no longer enumerates, so lookups read the list as it was
        /// at that point.
        /// </summary>
        private static bool isCached;
        /// <summary>
        /// Set by RetrieveProcessInfo(string) immediately before Find, because PredImageName takes
        /// only the element and reads its target from here.
        /// </summary>
        private static string targetImageName;
        /// <summary>
        /// Set by RetrieveProcessInfo(int) immediately before Find, for PredPID.
        /// </summary>
        private static int targetPID;

        // For WTSQuerySessionInformation
        private static int WTS_CURRENT_SESSION = -1;

        /// <summary>
        /// Replaced as a whole by each call to GetAllAccountProcesses.
        /// </summary>
        private static List<ProcessInfo> accountProcs = new List<ProcessInfo>();

        /// <summary>
        /// Buffers returned by the WTS enumerate and query calls are native allocations and must be
        /// released with WTSFreeMemory.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool WTSEnumerateProcesses(System.IntPtr pServer, int Reserved, int Version, ref System.IntPtr ppProcessInfo, ref int pCount);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        static extern void WTSFreeMemory(System.IntPtr pMemory);

        /// <summary>
        /// Called twice by GetAccountAndDomain: first with zero capacities to learn the required
        /// lengths, then with buffers of that size.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LookupAccountSid(
            string lpSystem,
            System.IntPtr Sid,
            System.Text.StringBuilder lpName,
            ref int cchName,
            StringBuilder ReferencedDomainName,
            ref int cchReferencedDomainName,
            out SID_NAME_USE peUse);

        [DllImport("Wtsapi32.dll", SetLastError = true)]
        static extern bool WTSQuerySessionInformation(System.IntPtr hServer, int sessionId, WtsInfoClass wtsInfoClass, out System.IntPtr ppBuffer, out uint pBytesReturned);

        /// <summary>
        /// Values start at 1 to match the native enumeration; the result is stored in ProcessInfo
        /// as its ToString name.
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
        /// Sequential layout mirrors the native per-process record; GetAllAccountProcesses steps
        /// through the returned array by Marshal.SizeOf of this struct, so field order and sizes
        /// must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WtsProcessInfo
        {
            public int SessionId;
            public int ProcessId;
            public System.IntPtr ProcessNamePointer;
            public System.IntPtr UserSidPointer;
        }

        /// <summary>
        /// Numeric values must match the native information classes; only ClientProtocolType,
        /// SessionIdInfo and ClientName are queried here.
        /// </summary>
        internal enum WtsInfoClass
        {
            InitialProgram = 0,
            ApplicationName = 1,
            WorkingDirectory = 2,
            OemId = 3,
            SessionIdInfo = 4,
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

        #region remote or not
        /// <summary>
        /// Returns true when the protocol type is 1 or 2, the remote protocols; 0 (the console
        /// session) or a failed query returns false.
        /// </summary>
        public static bool IsRunningOnTerminalServer()
        {
            bool result = false;
            System.IntPtr buffer = System.IntPtr.Zero;
            uint bytesReturned;
            int terminalser;
            if (WTSQuerySessionInformation(System.IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.ClientProtocolType, out buffer, out bytesReturned))
            {
                // The protocol type is a 16-bit value, hence ReadInt16; the buffer is freed as
                // soon as it is read.
                terminalser = Marshal.ReadInt16(buffer);
                WTSFreeMemory(buffer);
                if (terminalser == 1)
                    result = true;
                else if (terminalser == 2)
                    result = true;
            }

            return result;
        }   
        #endregion
        #region current server
        /// <summary>
        /// Retrieves the current terminal server session ID.
        /// </summary>
        /// <returns>Returns the current terminal server session ID.</returns>
        public static int GetTerminalServerSessionID()
        {
            System.IntPtr buffer = System.IntPtr.Zero;
            uint bytesReturned;
            int sessionId = 0;

            // On failure this returns 0, which cannot be told apart from session 0.
            if (WTSQuerySessionInformation(System.IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.SessionIdInfo, out buffer, out bytesReturned))
            {
                sessionId = Marshal.ReadInt32(buffer);
                WTSFreeMemory(buffer);
            }

            return sessionId;
        } 
        #endregion

        #region client name
        /// <summary>
        /// Retrieves the client name for a terminal server session AS REPORTED BY THE CLIENT
        /// </summary>
        /// <returns>Returns the name of the client.</returns>
        public static string GetTerminalServerClientNameWTSAPI()
        {
            System.String clientName = "";
            System.IntPtr buffer = System.IntPtr.Zero;
            uint bytesReturned;
            try
            {
                // If the query leaves buffer at zero, PtrToStringAnsi returns null, so the caller
                // can get null rather than the empty default. ANSI matches this import, which
                // declares no CharSet.
                WTSQuerySessionInformation(System.IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.ClientName, out buffer, out bytesReturned);
                clientName = Marshal.PtrToStringAnsi(buffer);
            }
            finally
            {
                // Frees only a buffer that was actually allocated.
                if (buffer != System.IntPtr.Zero)
                    WTSFreeMemory(buffer);
                buffer = System.IntPtr.Zero;
            }

            return clientName;
        }
        #endregion

        #region Get Number of Instances
        /// <summary>
        /// appInstances keeps the first ProcessInfo seen for each user and logon-session key. For
        /// example, three matching processes, two sharing a key, give a count of 2.
        /// </summary>
        public static int GetNumberOfInstances(out Hashtable appInstances)
        {
            int noi;
            string myImageName;
            String hashkey;
            Boolean alreadyhashed;

            appInstances = new Hashtable();
            // Uses just the file name of the executable path from the command line, so matches
            // against ImageName are on bare names.
            myImageName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);

            // A case-insensitive match with this resolved entry returns 1 without enumerating and
            // leaves appInstances empty.
            if (string.Compare(myImageName, StringTable.Resolve(53333), true) == 0)
            {
                noi = 1;
            }
            else
            {
                ProcessInfo[] procs = GetAllAccountProcesses();

                foreach (ProcessInfo proc in procs)
                {
                    if (string.Compare(proc.ImageName, myImageName, true) == 0)
                    {
                        // The key joins UserName and LogonSession through a resolved format
                        // string, so processes sharing both count once.
                        hashkey = string.Format(StringTable.Resolve(54043), proc.UserName, proc.LogonSession); // lets build the hash key
                        alreadyhashed = appInstances.ContainsKey(hashkey);

                        if (!alreadyhashed)
                        {
                            appInstances.Add(hashkey, proc);
                        }
                    }
                }

                noi = appInstances.Count;
            }

            return noi;
        }

        #endregion Get Number of Instances

        #region GetAllAccountProcesses *s*
        /// <summary>
        /// Enumerates all processes on the local server and turns each native record into a
        /// ProcessInfo. The result is also cached for the RetrieveProcessInfo overloads.
        /// </summary>
        [SecuritySafeCritical]
        public static ProcessInfo[] GetAllAccountProcesses()
        {
            List<ProcessInfo> procs = new List<ProcessInfo>();
            IntPtr buffer = IntPtr.Zero;
            int countInfo = -1;
            bool os = false;
            IntPtr dataPtr = IntPtr.Zero;

            try
            {
                // Level 1 asks for the basic record layout; countInfo receives the number of
                // records.
                os = WTSEnumerateProcesses(IntPtr.Zero, WTS_CURRENT_SERVER_HANDLE, 1, ref buffer, ref countInfo);
                dataPtr = buffer;

                if (os)
                {
                    for (int x = 0; x < countInfo; x++)
                    {
                        WtsProcessInfo p = (WtsProcessInfo)Marshal.PtrToStructure(dataPtr, typeof(WtsProcessInfo));
                        // Moves to the next record using 64-bit arithmetic so the pointer is not
                        // truncated on 64-bit processes.
                        dataPtr = (IntPtr)((long)dataPtr + (long)Marshal.SizeOf(typeof(WtsProcessInfo)));

                        string data;
                        string domain;
                        SID_NAME_USE sidUse;
                        GetAccountAndDomain(p.UserSidPointer, sidUse: out sidUse, account: out data, domain: out domain);

                        int sessionID = p.SessionId;
                        int pid = p.ProcessId;
                        // Image names from this import are UTF-16, hence PtrToStringUni.
                        string processName = Marshal.PtrToStringUni(p.ProcessNamePointer);
                        procs.Add(new ProcessInfo(pid, sessionID, processName, data, domain, sidUse.ToString()));
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even after an exception is swallowed, so the cache and isCached reflect
                // whatever was collected, possibly a partial or empty list.
                if (buffer != IntPtr.Zero)
                    WTSFreeMemory(buffer);

                accountProcs = procs; // Cache the process list

                isCached = true;
            }

            return procs.ToArray();

        }
        #endregion
        /// <summary>
        /// The first LookupAccountSid call fails with zero capacities but writes the required
        /// lengths into cbAcct and cbDomain. The buffers are then sized from them for the second
        /// call. If both calls fail, account and domain come back empty.
        /// </summary>
        [SecuritySafeCritical]
        private static void GetAccountAndDomain(IntPtr pUserSid, out string account, out string domain, out SID_NAME_USE sidUse)
        {
            StringBuilder acct = new StringBuilder();
            StringBuilder dom = new StringBuilder();
            int cbAcct = 0;
            int cbDomain = 0;
            sidUse = 0;

            LookupAccountSid(null, pUserSid, acct, ref cbAcct, dom, ref cbDomain, out sidUse);
            acct = new StringBuilder(cbAcct);
            dom = new StringBuilder(cbDomain);
            LookupAccountSid(null, pUserSid, acct, ref cbAcct, dom, ref cbDomain, out sidUse);
            account = acct.ToString();
            domain = dom.ToString();
        }
        #region RetriveProcessInfo
        /// <summary>
        /// Returns the first cached process whose ImageName contains processname as a
        /// case-sensitive substring, or the default value when none matches.
        /// </summary>
        public static ProcessInfo RetrieveProcessInfo(string processname)
        {
            if (!isCached)
                GetAllAccountProcesses(); // Make sure list of processes is cached

            targetImageName = processname;
            ProcessInfo retVal = accountProcs.Find(new Predicate<ProcessInfo>(PredImageName));

            return retVal;
        }
        #endregion
        #region RetriveProcessInfo
        /// <summary>
        /// Returns the first cached process with this PID, or the default value when none matches.
        /// </summary>
        public static ProcessInfo RetrieveProcessInfo(int pid)
        {
            if (!isCached)
                GetAllAccountProcesses();  // make sure list of poceseses is cached
            targetPID = pid;
            ProcessInfo retVal = accountProcs.Find(new Predicate<ProcessInfo>(PredPID));
            return retVal;
        }
        #endregion


        #region--pool of predicates *-*
        private static bool PredImageName(ProcessInfo p)
        {
            // Substring test, so "app" also matches "myapp.exe".
            if (p.ImageName.Contains(targetImageName))
            {
                return true;

            }
            return false;
        }
        private static bool PredPID(ProcessInfo p)
        {
            if (p.Pid.Equals(targetPID))
            {
                return true;
            }

            return false;

        } 
        #endregion
    }
}
