/*
 * Answers questions about the current Windows session and the processes on the local machine
 * through the Remote Desktop Services (wtsapi32) and advapi32 native APIs. The session queries
 * call WTSQuerySessionInformation for the calling session, read the returned buffer and free it
 * with WTSFreeMemory. GetAllAccountProcesses enumerates the processes, resolves each owner SID to
 * an account and domain, and caches the result in a shared static list. The RetrieveProcessInfo
 * overloads search that cache, enumerating first if it was never filled. GetNumberOfInstances
 * counts the distinct account and session pairs running the current executable.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public static class IsTerminalServer
    {
        const Int32 WTS_CURRENT_SERVER_HANDLE = 0;
        /// <summary>
        /// The value -1 asks the WTS functions for the session of the calling process rather than a
        /// numbered session.
        /// </summary>
        const Int32 WTS_CURRENT_SESSION = -1;

        /// <summary>
        /// Values start at 1 so each name lines up with the integer LookupAccountSid writes; the
        /// name, via ToString, becomes ProcessInfo.SIDType.
        /// </summary>
        enum SID_NAME_USE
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

        [System.Runtime.InteropServices.DllImport("wtsapi32.dll", SetLastError =
         true,
         CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern Boolean WTSEnumerateProcesses(IntPtr hServer, int
         Reserved,
         int Version, ref IntPtr ppProcessInfo, ref int pCount);

        [System.Runtime.InteropServices.DllImport("wtsapi32.dll", SetLastError = true)]
        static extern void WTSFreeMemory(IntPtr pMemory);

        [System.Runtime.InteropServices.DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        static extern Boolean LookupAccountSid(String lpSystemName, [System.Runtime.InteropServices.In] IntPtr Sid, System.Text.StringBuilder lpName, ref int cchName, System.Text.StringBuilder ReferencedDomainName, ref int cchReferencedDomainName, out SID_NAME_USE peUse);

        /// <summary>
        /// Sequential layout mirrors the native process record: field order and sizes fix both how
        /// PtrToStructure reads each entry and the stride used to walk the array, so they must not
        /// change.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        private struct WtsProcessInfo
        {
            public int SessionId;
            public int ProcessId;
            public IntPtr ProcessName;
            public IntPtr UserSid;
        }

        /// <summary>
        /// Members are numbered from 0 in declaration order and passed to the native call as that
        /// integer, so reordering or inserting members would query a different information class.
        /// </summary>
        enum WtsInfoClass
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

        //The method to query Session Information

        [System.Runtime.InteropServices.DllImport(
           "Wtsapi32.dll",
           SetLastError = true)]
        static extern Boolean WTSQuerySessionInformation(
           IntPtr pServer,
           int sessionId,
           WtsInfoClass wtsInfoClass,
           out IntPtr pBuffer,
           out uint pBytesReturned);


        /// <summary>
        /// true if Remote Desktop / RDP / Terminal service is running on this PC.
        /// </summary>
        /// <returns></returns>
        public static bool IsRunningOnTerminalServer()
        {
            uint bytesReturned = 0;
            IntPtr pInfo = IntPtr.Zero;

            // The buffer holds a 16-bit protocol code, and only 1 or 2 count as a remote session;
            // any other value, or a failed query, gives false. The buffer is freed before the
            // check so both outcomes release it.
            if (WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.ClientProtocolType, out pInfo, out bytesReturned))
            {
                int retVal = System.Runtime.InteropServices.Marshal.ReadInt16(pInfo);
                WTSFreeMemory(pInfo);
                if (retVal == 1 || retVal == 2) return true;
            }

            return false;
        }

        /// <summary>
        /// SessionID of the session.
        /// </summary>
        /// <returns></returns>
        public static int GetTerminalServerSessionID()
        {
            IntPtr pInfo = IntPtr.Zero;
            uint bytesReturned = 0;
            WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.SessionIdInfo, out pInfo, out bytesReturned);
            // The buffer holds a 32-bit session number, which is read and then freed.
            int sessionId = System.Runtime.InteropServices.Marshal.ReadInt32(pInfo);
            WTSFreeMemory(pInfo);
            return sessionId;
        }

        /// <summary>
        /// The name of the remote client. For TCP connections, this is the
        ///     client's computer name, available during client connection only.
        /// </summary>
        /// <returns></returns>
        public static string GetTerminalServerClientNameWTSAPI()
        {
            IntPtr pInfo = IntPtr.Zero;
            uint bytesReturned = 0;
            string clientName = "";
            try
            {
                WTSQuerySessionInformation(IntPtr.Zero, WTS_CURRENT_SESSION, WtsInfoClass.ClientName, out pInfo, out bytesReturned);
                // The text is read as ANSI; the finally block frees the buffer even if reading
                // throws, and skips a zero pointer.
                clientName = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(pInfo);
            }
            finally
            {
                if (pInfo != IntPtr.Zero)
                    WTSFreeMemory(pInfo);
                pInfo = IntPtr.Zero;
            }
            return clientName;
        }

        /// <summary>
        /// Count how many instances of the application are running
        /// </summary>
        /// <param name="appInstances">the matching processes</param>
        /// <returns>Number of instances of the application currently running</returns>
        public static int GetNumberOfInstances(out Hashtable appInstances)
        {
            int count = 0;
            appInstances = new Hashtable();
            // The file name of the running executable, without its directory, is taken from the
            // first command-line argument; if it is exactly "dll", ignoring case, 1 is returned
            // without enumerating.
            String appName = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);
            if (String.Compare(appName, "dll", true) == 0) return 1;
            ProcessInfo[] ps = IsTerminalServer.GetAllAccountProcesses();

            while (count < ps.Length)
            {
                ProcessInfo p = ps[count];
                if (String.Compare(p.ProcessName, appName, true) == 0)
                {
                    // Keying by account and session collapses duplicates. For example, user A with
                    // two copies in session 1 and one in session 2 gives the keys "A: 1" and "A:
                    // 2", so the count is 2, and the first process seen for each key is kept.
                    String instance = String.Format("{0}: {1}", p.Account, p.SessionId);
                    if (!appInstances.ContainsKey(instance)) appInstances.Add(instance, p);
                }
                count++;
            }
            return appInstances.Count;
        }

        /// <summary>
        /// Holds -1 until GetAllAccountProcesses has run once, then 1; the RetrieveProcessInfo
        /// overloads test it to decide whether to enumerate first.
        /// </summary>
        static int WTSPIS = -1;

        /// <summary>
        /// The last enumeration result, replaced wholesale each time GetAllAccountProcesses runs;
        /// the lookups search it but do not refresh it.
        /// </summary>
        static List<ProcessInfo> WTS_PROCESS_INFO_LIST = new List<ProcessInfo>();

        /// <summary>
        /// Retrieves an array of ProcessInfo for all processes.
        /// </summary>
        /// <returns>an array of ProcessInfo</returns>
        [System.Security.SecuritySafeCritical]
        public static ProcessInfo[] GetAllAccountProcesses()
        {
            List<ProcessInfo> rawProcList = new List<ProcessInfo>();
            IntPtr pp = IntPtr.Zero;
            int count = -1;
            try
            {
                // On success, pp points to a single native array of count records, which is freed
                // as a whole in the finally block.
                if (WTSEnumerateProcesses(IntPtr.Zero, 0, 1, ref pp, ref count))
                {
                    IntPtr pTemp = pp;
                    for (int i = 0; i < count; ++i)
                    {
                        WtsProcessInfo p = (WtsProcessInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(pTemp, typeof(WtsProcessInfo));
                        string x = System.Runtime.InteropServices.Marshal.PtrToStringAuto(p.ProcessName);

                        String acc, dom;
                        SID_NAME_USE s;
                        LookupAccount(p.UserSid, out acc, out dom, out s);
                        rawProcList.Add(new ProcessInfo(p.ProcessId, p.SessionId, x, acc, dom, s.ToString()));

                        // Advances to the next record by the managed size of the struct, which
                        // matches the native record because of its sequential layout.
                        pTemp = pTemp + System.Runtime.InteropServices.Marshal.SizeOf(typeof(WtsProcessInfo));
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Any exception stops the walk silently; whatever was collected so far is still
                // cached, WTSPIS is marked as filled, and those entries are returned.
                if (pp != IntPtr.Zero) WTSFreeMemory(pp);
                WTS_PROCESS_INFO_LIST = rawProcList;
                WTSPIS = 1;
            }
            return rawProcList.ToArray();// Export to array.
        }

        /// <summary>
        /// Uses a two-call pattern: the first LookupAccountSid call passes zero lengths so it
        /// writes the required sizes into cchName and cchDomName, the builders are recreated with
        /// those capacities, and the second call fills them.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        static void LookupAccount(IntPtr sid, out String account, out String domain, out SID_NAME_USE sid_type)
        {
            StringBuilder name = new StringBuilder();
            int cchName = 0;
            int cchDomName = 0;
            StringBuilder dom = new StringBuilder();
            SID_NAME_USE sidUsed = 0;
            LookupAccountSid(null, sid, name, ref cchName, dom, ref cchDomName, out sidUsed);
            name = new StringBuilder(cchName);
            dom = new StringBuilder(cchDomName);
            LookupAccountSid(null, sid, name, ref cchName, dom, ref cchDomName, out sidUsed);
            account = name.ToString();
            domain = dom.ToString();
            sid_type = sidUsed;
        }

        /// <summary>
        /// Per-thread holder for the search key that the lambda below reads, so threads searching
        /// by name at the same time do not overwrite each other's key.
        /// </summary>
        [ThreadStatic]
        static string name;

        /// <summary>
        /// Searches ProcessInfo in all processes.
        /// </summary>
        /// <param name="processname"></param>
        /// <returns>ProcessInfo</returns>
        public static ProcessInfo RetrieveProcessInfo(String processname)
        {
            if (WTSPIS < 0) IsTerminalServer.GetAllAccountProcesses();
            name = processname;
            // Find returns null when no cached process has exactly this name; String.Equals
            // compares ordinally and case-sensitively.
            return WTS_PROCESS_INFO_LIST.Find(p => String.Equals(p.ProcessName, name));
        }

        /// <summary>
        /// Searches ProcessInfo in all processes.
        /// </summary>
        /// <param name="pid"></param>
        /// <returns></returns>
        [ThreadStatic]
        static int id;
        public static ProcessInfo RetrieveProcessInfo(int pid)
        {
            if (WTSPIS < 0) IsTerminalServer.GetAllAccountProcesses();
            id = pid;
            // The same cache search, keyed by process ID through a per-thread field; it returns
            // null when nothing matches.
            return WTS_PROCESS_INFO_LIST.Find(p => p.Pid.Equals(id));
        }
    }
}
