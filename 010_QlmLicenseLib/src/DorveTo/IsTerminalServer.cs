/*
 * Uses Windows Terminal Services calls to describe the current session (its client protocol,
 * session id and client machine name) and to list every process on the local server along with the
 * account that owns it. GetAllAccountProcesses walks the array returned by WTSEnumerateProcesses
 * and turns each SID into an account and domain through RetrieveAccount. It stores the result in a
 * static list. The two RetrieveProcessInfo overloads fill that list on first use and then search
 * it. GetNumberOfInstances reuses the enumeration to count distinct account/session pairs that are
 * running the current executable, and ProcessInfo carries each process's details behind getters
 * only.
 */
using System; 
using System.Collections; 
using DorveTo; 
using System.Runtime.InteropServices; 
using System.Collections.Generic; 
using System.Text; 

namespace DorveTo 
{ 
    /// <summary>
    /// The static fields pList and pListLoaded are shared by every caller of this class and are not
    /// guarded by any lock.
    /// </summary>
    public static class IsTerminalServer 
    { 
        /// <summary>
        /// Numbering starts at 1, so the 0 that RetrieveAccount assigns before its lookup has no
        /// named member, and ToString would then give "0".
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
        }; 

        /// <summary>
        /// Members take implicit values from their position (SessionId = 4, ClientName = 10,
        /// ClientProtocolType = 16), and that integer is passed straight to
        /// WTSQuerySessionInformation, so the order must not change.
        /// </summary>
        internal enum WtsInfoClass 
        { 
            InitialProgram, 
            ApplicationName, 
            WorkingDirectory, 
            OemId, 
            SessionId, 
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
        }; 

        /// <summary>
        /// Asks the API about the session that the calling process runs in.
        /// </summary>
        private const Int32 WTS_CURRENT_SESSION = -1;  


        /// <summary>
        /// A zero server handle means the local server, and the buffer returned in ppProcessInfo
        /// must be released with WTSFreeMemory.
        /// </summary>
        [DllImport("wtsapi32.dll", EntryPoint = "WTSEnumerateProcessesW", CharSet = CharSet.Unicode, SetLastError = true)] 
        static extern bool WTSEnumerateProcesses(IntPtr hServer,  
            Int32 Reserved,  
            Int32 Version,  
            ref IntPtr ppProcessInfo,  
            ref Int32 pCount); 

        [DllImport("wtsapi32.dll", SetLastError = true)] 
        static extern void WTSFreeMemory(IntPtr pMemory); 

        /// <summary>
        /// RetrieveAccount calls this twice: once to learn the buffer sizes, then again to fill the
        /// buffers.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LookupAccountSidW", CharSet = CharSet.Unicode, SetLastError = true)] 
        static extern bool LookupAccountSid(string lpSystemName,  
            [In] IntPtr pSid,  
            System.Text.StringBuilder lpName,  
            ref int cchName,  
            System.Text.StringBuilder lpReferencedDomainName,  
            ref int cchReferencedDomainName,  
            out SID_NAME_USE peUse); 

        /// <summary>
        /// With no CharSet the default ANSI marshalling applies, which is why the client name is
        /// read with PtrToStringAnsi.
        /// </summary>
        [DllImport("Wtsapi32.dll", SetLastError = true)] 
        extern static bool WTSQuerySessionInformation( 
            IntPtr hServer,  
            int sessionId,  
            WtsInfoClass wtsInfoClass,  
            out IntPtr ppBuffer,  
            out uint pBytesReturned); 


        /// <summary>
        /// Mirrors the native per-process record. Sequential layout and field order matter because
        /// GetAllAccountProcesses reads it straight from unmanaged memory and steps by its
        /// marshalled size: 16 bytes in a 32-bit process, 24 in a 64-bit one.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)] 
        private struct WtsProcessRecord 
        { 
            public Int32 SessionId; 
            public Int32 ProcessId; 
            /// <summary>
            /// Points into the enumeration buffer, so it is only valid until that buffer is freed.
            /// </summary>
            public IntPtr ProcessNamePointer; 
            public IntPtr SidPointer; 
        }; 


        /// <summary>  
        /// s'assurer que c'est une session de type Cliente Terminal d'acces . 
        /// </summary>  
        public static bool IsRunningOnTerminalServer() 
        { 
            UInt32 bytes; 
            Int32 retVal; 
            IntPtr ptr = IntPtr.Zero; 

            WTSQuerySessionInformation( 
                IntPtr.Zero,  
                WTS_CURRENT_SESSION,  
                WtsInfoClass.ClientProtocolType, out ptr,  
                out bytes); 
            // The protocol type is a 16-bit value. 1 or 2 returns true, and any other value,
            // including 0 for the console, returns false.
            retVal = Marshal.ReadInt16(ptr); 
            // The value has already been copied into retVal, so the native buffer can be released
            // at once.
            WTSFreeMemory(ptr); 
            if (retVal == 1 || retVal == 2) 
                return true; 
            return false; 
        } 

        /// <summary>  
        /// avec le numeros de session on sait si oui ou non c est une session de client terminal ou  pas .  
        /// dans terminalserver l'id de la session et different de 0 de console  .  
        /// </summary>  
        public static int GetTerminalServerSessionID() 
        { 
            // initialize variables 
            IntPtr ptr = IntPtr.Zero; 
            UInt32 bytes = 0; 

            //get client session id 
            WTSQuerySessionInformation(IntPtr.Zero, 
                WTS_CURRENT_SESSION,  
                WtsInfoClass.SessionId,  
                out ptr,  
                out bytes); 
            // The session id comes back as a 4-byte integer, so it is read with ReadInt32.
            int sessionId = Marshal.ReadInt32(ptr); 
            WTSFreeMemory(ptr); 
            return sessionId; 
        } 

        /// <summary>  
        /// un jolie methode qui retourne le nom de l'ordinateur du client distant .  
        /// </summary>  
        public static string GetTerminalServerClientNameWTSAPI() 
        { 
            IntPtr ptr = IntPtr.Zero; 
            UInt32 bytes = 0; 
            string mysession = ""; 
            try 
            { 
                WTSQuerySessionInformation(IntPtr.Zero,  
                    WTS_CURRENT_SESSION,  
                    WtsInfoClass.ClientName,  
                    out ptr,  
                    out bytes); 
                // The string is copied into managed memory here, before the finally block frees
                // the native buffer.
                mysession = Marshal.PtrToStringAnsi(ptr); 
            } 
            finally 
            { 
                // Frees the buffer only if the call set a pointer, then clears the local pointer.
                if (ptr != IntPtr.Zero) 
                    WTSFreeMemory(ptr); 
                ptr = IntPtr.Zero; 
            } 
            return mysession; 
        } 

        /// <summary>  
        /// Retourne le nombre d'instance d'execution ainsi que la liste des instances et les info des processus 
        /// </summary>  
        /// <param name="appInstances"></param>  
        public static int GetNumberOfInstances(out Hashtable appInstances) 
        { 

            int i = 0; 
            ProcessInfo info = null; 
            appInstances = new Hashtable();

            // Argument 0 is the executable path. For example, "C:\apps\Tool.exe" becomes
            // "Tool.exe", which is then matched against enumerated process names.
            string processname = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]); 
            // A bare ".exe" file name (compared case-insensitively) returns 1 without enumerating
            // any processes.
            if (String.Compare(processname, ".exe", true) == 0) 
                return 1; 

            // iterate all relevant sessions to the currently running process. 
            // this allows to check the process count under FUS.  
            ProcessInfo[] log = IsTerminalServer.GetAllAccountProcesses(); 
            while (i < log.Length) 
            { 
                info = log[i]; 
                // Case-insensitive match, so "TOOL.EXE" and "Tool.exe" count as the same program.
                if (String.Compare(info.ProcessName, processname, true) == 0)
                { 
                    // The key joins account and session, for example "user1: 2". Several processes
                    // of one account in one session count once, while the same account in sessions
                    // 2 and 3 counts twice. Only the first ProcessInfo per key is kept.
                    string instance = String.Format("{0}: {1}", info.Account, info.SessionId); 
                    if (!appInstances.ContainsKey(instance)) 
                        appInstances.Add(instance, info); 
                } 
                i++; 
            } 
            // Returns 0 when the enumeration produced no matching process.
            return appInstances.Count; 
        } 

        /// <summary>
        /// Set after the first enumeration even if it failed, so later lookups reuse the list until
        /// GetAllAccountProcesses is called again.
        /// </summary>
        static bool pListLoaded = false;  
        static List<ProcessInfo> pList = new List<ProcessInfo>();  
        [System.Security.SecuritySafeCritical]  
        public static ProcessInfo[] GetAllAccountProcesses()  
        {  
            List<ProcessInfo> list = new List<ProcessInfo>();  
            IntPtr PWTSPINFO = System.IntPtr.Zero;  
            // Despite its name, this receives the number of process records, not sessions.
            Int32 dwSessCount = -1;  
            IntPtr prt = IntPtr.Zero;  

            try  
            {  
                // function to retrieve user pid even if with FUS   
                IntPtr currentserver = (IntPtr)0;  
                // Reserved 0 and Version 1 are the values this API expects.
                bool ret = WTSEnumerateProcesses(currentserver, 0, 1, ref PWTSPINFO, ref dwSessCount);  
                // Keeps the start of the buffer, because PWTSPINFO is advanced through the loop
                // and the original address is what must be freed.
                prt = PWTSPINFO;  
                if (ret != false)  
                {  
                    for (int i = 0; i < dwSessCount; i++)  
                    {  
                        // Copies one native record into a managed struct at the current position.
                        WtsProcessRecord WTSPINFO = (WtsProcessRecord)Marshal.PtrToStructure((System.IntPtr)PWTSPINFO, typeof(WtsProcessRecord));  
                        int processPid = WTSPINFO.ProcessId;  
                        int SessionId = WTSPINFO.SessionId;  
                        string AccountName = "";  
                        string domainName = "";  
                        SID_NAME_USE sidtype = 0;  
                        // The process name is UTF-16, which matches the W entry point declared
                        // above.
                        string processname = Marshal.PtrToStringUni(WTSPINFO.ProcessNamePointer);  

                        RetrieveAccount(WTSPINFO.SidPointer, ref AccountName, ref domainName, out sidtype);  

                        list.Add(new ProcessInfo(processPid, SessionId, processname, AccountName, domainName, sidtype.ToString()));  
                        // Steps to the next record by the marshalled struct size. Using ToInt64
                        // keeps the pointer arithmetic correct on 64-bit addresses.
                        PWTSPINFO = new IntPtr(PWTSPINFO.ToInt64() + Marshal.SizeOf(typeof(WtsProcessRecord)));  
                    }  
                }  
            }  
            catch  
            {  
            }  
            finally  
            {  
                // Runs even after an exception, which the empty catch swallows. In that case the
                // records read so far become the cached list and are also returned.
                if (prt != IntPtr.Zero)  
                    WTSFreeMemory(prt);  
                pList = list;  
                pListLoaded = true;  
            }  
            return list.ToArray();  
        }  
          
        /// <summary>          
        /// Retrieve Process information           
        /// using program name          
        /// </summary>          
        /// <param name="processname">Process name.</param>          
        public static ProcessInfo RetrieveProcessInfo(string processname)          
        {  
            if(!pListLoaded)  
            {  
                GetAllAccountProcesses();  
            }  
            ProcessInfo info;  
            // Find returns null when nothing matches, and the first match otherwise. The
            // comparison is exact and case-sensitive, unlike the one in GetNumberOfInstances.
            info = pList.Find(delegate(ProcessInfo i) { return i.ProcessName == processname; });  
            return info;         
        }  
          
        /// <summary>          
        /// Retrieve Process information           
        /// using process id         
        /// </summary>          
        /// <param name="pid">Process id.</param>          
        public static ProcessInfo RetrieveProcessInfo(int pid)          
        {  
            if(!pListLoaded)  
            {  
                GetAllAccountProcesses();  
            }  
            ProcessInfo info;  
            // Matches the first cached process with this id, or returns null if there is none. The
            // cache may be stale if that process started after the last enumeration.
            info = pList.Find(delegate(ProcessInfo i) { int p = i.Pid; return p == pid; });  
            return info;  
        }  

        /// <summary>
        /// Uses a two-call pattern. The first call, with empty builders and zero lengths, writes
        /// the required lengths into cchName and cchReferencedDomainName. The second call uses
        /// builders of exactly that capacity. Neither result is checked, so a failed lookup leaves
        /// Account and Domain as empty strings.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        static void RetrieveAccount(IntPtr sid, ref string Account, ref string Domain, out SID_NAME_USE sidtype) 
        { 
            StringBuilder domainName; 
            int cchName = 0; 
            int cchReferencedDomainName = 0; 

            sidtype = 0; 
            StringBuilder accountName = new StringBuilder(); 
            domainName = new StringBuilder(); 
            LookupAccountSid(null, sid, accountName, ref cchName, domainName, ref cchReferencedDomainName, out sidtype); 

            accountName = new StringBuilder(cchName); 
            domainName = new StringBuilder(cchReferencedDomainName); 

            LookupAccountSid(null, sid, accountName, ref cchName, domainName, ref cchReferencedDomainName, out sidtype); 

            Account = accountName.ToString(); 
            Domain = domainName.ToString(); 
        } 
    } 


    /// <summary>  
    /// Used to store information about a retrieved process.  
    /// </summary>  
    public class ProcessInfo  
    {  
        /// <summary>
        /// All fields are set once by the constructor. sidtype holds the SID_NAME_USE name as text,
        /// for example "SidTypeUser".
        /// </summary>
        int pid;  
        int sessionid;  
        string processname;  
        string account;  
        string domain;  
        string sidtype;  
          
        /// <summary>  
        /// Constructor.  
        /// </summary>  
        /// <param name="pid">Process id.</param>  
        /// <param name="sessionid">Session id.</param>  
        /// <param name="processname">Process name.</param>  
        /// <param name="account">Parent account the process resides under.</param>  
        /// <param name="domain">Parent domain the process resides under.</param>  
        /// <param name="sidtype">The type of Security id of the parent</param>  
        public ProcessInfo(int pid, int sessionid, string processname, string account, string domain, string sidtype)  
        {  
            this.pid = pid;  
            this.sessionid = sessionid;  
            this.processname = processname;  
            this.account = account;  
            this.domain = domain;  
            this.sidtype = sidtype;  
        }  
          
        /// <summary>  
        /// Identifier of the process we are interested in.  
        /// </summary>  
        [System.ComponentModel.Description("Processus ID.")]  
        public int Pid  
        {   
            get { return this.pid; }  
        }  
          
        /// <summary>  
        /// The session id the requested process is running under.  
        /// </summary>  
        [System.ComponentModel.Description("ID de la session.")]  
        public int SessionId  
        {   
            get { return this.sessionid; }  
        }  
          
        /// <summary>  
        /// Program name.  
        /// </summary>  
        [System.ComponentModel.Description("Nom du processus.")]  
        public string ProcessName  
        {   
            get { return this.processname; }  
        }  
          
        /// <summary>  
        /// Account the process resides under.  
        /// </summary>  
        [System.ComponentModel.Description("Compte parent.")]  
        public string Account  
        {   
            get { return this.account; }  
        }  
          
        /// <summary>  
        /// Domain of process.  
        /// </summary>  
        [System.ComponentModel.Description("Domaine parent.")]  
        public string Domain  
        {   
            get { return this.domain; }  
        }  
          
        /// <summary>  
        /// The Security Identifier type of the account.  
        /// </summary>  
        [System.ComponentModel.Description("Type du SID.")]  
        public string SIDType  
        {   
            get { return this.sidtype; }  
        }  
    }  
} 
