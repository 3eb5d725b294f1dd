using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;

namespace QlmLicenseLib;

//************************************************************************************************** 
/// <summary>
/// This is a C# wrapper around the Win32 API. The purpose is to allow end users to find out if they
/// are running on a Termininal Server / Terminal Services.
/// </summary>                                                                                       
public static class IsTerminalServer
{
   /// <summary>
   /// Zero passed as the server handle refers to the local machine.
   /// </summary>
   private const int WTS_CURRENT_SERVER = 0;
   /// <summary>
   /// Passed as the session id, where -1 means the calling process's own session rather than a
   /// server handle.
   /// </summary>
   private static int WTS_CURRENT_SERVER_HANDLE = -1;
   private static bool _allprocessesflag;
   private static string _classProcessName;
   private static int _classProcessId;
   private static List<ProcessInfo> _allprocesses = new List<ProcessInfo>();

   /// <summary>
   /// Values start at 1 to match the account type codes returned by LookupAccountSid.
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
   /// Values follow the platform's information class numbering from zero, so members must not be
   /// reordered or inserted.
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

   /// <summary>
   /// Field order and types mirror the per-process record returned by WTSEnumerateProcesses; the
   /// loop walks the buffer by this struct's size, so adding or reordering fields breaks every
   /// entry after the first.
   /// </summary>
   private struct WtsSessionEntry
   {
      public int SessionId;
      public int ConnectionState;
      public IntPtr ClientNamePointer;
      public IntPtr SidPointer;
   }

   #region DllImports / [PInvoke] 

   /// <summary>
   /// Version must be 1 for WTSEnumerateProcesses; the returned buffer is an array of iProcessCount
   /// fixed-size entries that must be released with WTSFreeMemory.
   /// </summary>
   [DllImport("wtsapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "WTSEnumerateProcessesW")]
   private static extern bool WTSEnumerateProcesses(
      IntPtr hServer,
      [MarshalAs(UnmanagedType.U4)] int Reserved,
      [MarshalAs(UnmanagedType.U4)] int Version,
      ref IntPtr pProcessInfoList,
      ref int pCount
   );

   [DllImport("wtsapi32.dll", SetLastError = true, EntryPoint = "WTSFreeMemory")]
   private static extern void WTSFreeMemory(
      IntPtr pMemory
   );

   [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "LookupAccountSidW")]
   private static extern bool LookupAccountSid(
      string strSystemName,
      IntPtr pSid,
      StringBuilder pName,
      ref int pcName,
      StringBuilder pReferencedDomainName,
      ref int pcReferencedDomainName,
      out SID_NAME_USE peUse
   );

   [DllImport("Wtsapi32.dll", SetLastError = true, EntryPoint = "WTSQuerySessionInformation")]
   private static extern bool WTSQuerySessionInformation(
      IntPtr hServer,
      [MarshalAs(UnmanagedType.I4)] int SessionId,
      WtsInfoClass WTSInfoClass,
      out IntPtr ppBuffer,
      out uint pBytesReturned
   );

   #endregion [PInvoke] 

   /// <summary>
   /// Attempts to determine if the user is running on a Termininal Server 
   /// Services or Remote Desktop Services session and if so returns true.
   /// </summary>
   /// <returns>True if on a Termininal Server, otherwise false</returns>
   public static bool IsRunningOnTerminalServer()
   {
      IntPtr serverName = System.IntPtr.Zero;
      uint numWtsProcesses = 0;

      // Try a pinvoke that retrieves information about the Termininal Server
      if (!WTSQuerySessionInformation(System.IntPtr.Zero, WTS_CURRENT_SERVER_HANDLE, WtsInfoClass.ClientProtocolType, out serverName, out numWtsProcesses))
         return false;
      // The protocol type is read as a 16-bit value from the returned buffer; values 1 and 2 are
      // treated as a remote session, anything else as local.
      int wtsProtocolType = System.Runtime.InteropServices.Marshal.ReadInt16(serverName);
      WTSFreeMemory(serverName);
      return wtsProtocolType == 1 || wtsProtocolType == 2;
   }

   /// <summary>
   /// Determines the Terminal Server Session ID, if any
   /// </summary>
   /// <returns></returns>
   public static int GetTerminalServerSessionID()
   {
      IntPtr serverName = System.IntPtr.Zero;
      uint numWtsProcesses = 0;

      // Try a pinvoke that retrieves information about the Termininal Server Session ID        
      WTSQuerySessionInformation(System.IntPtr.Zero, WTS_CURRENT_SERVER_HANDLE, WtsInfoClass.SessionIdInfo, out serverName, out numWtsProcesses);
      int wtsSessionID = System.Runtime.InteropServices.Marshal.ReadInt32(serverName);
      WTSFreeMemory(serverName);
      return wtsSessionID;
   }

   /// <summary>
   /// Gets the Terminal Server client name via the WTSAPI
   /// </summary>
   /// <returns></returns>
   public static string GetTerminalServerClientNameWTSAPI()
   {
      uint numWtsProcesses = 0;
      string name = "";
      IntPtr serverName = System.IntPtr.Zero;
      try
      {
         WTSQuerySessionInformation(System.IntPtr.Zero, WTS_CURRENT_SERVER_HANDLE, WtsInfoClass.ClientName, out serverName, out numWtsProcesses);
         // The import has no CharSet, so the ANSI form is used and the name is read back as an
         // ANSI string.
         name = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(serverName);
      }
      finally
      {
         if (serverName != System.IntPtr.Zero)
            WTSFreeMemory(serverName);
         serverName = System.IntPtr.Zero;
      }
      return name;
   }

   /// <summary>
   /// Gets the number of logon instances of the specified application.
   /// </summary>
   /// <param name="appInstances">Get the instance count per logon session</param>
   /// <returns>Total count of application instances running the specified application on all logon sessions.</returns>
   public static int GetNumberOfInstances(out System.Collections.Hashtable appInstances)
   {
      appInstances = new System.Collections.Hashtable();
      // Only the file name of the first command-line argument is compared, case-insensitively,
      // against each process name.
      string processname = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
      // Returns 1 without enumerating when the executable name matches this lookup value.
      if (string.Compare(processname, ResourceStringLookup.jkz(2125), true) == 0)
         return 1;

      ProcessInfo[] processes = GetAllAccountProcesses();
      foreach (ProcessInfo process in processes)
      {
         if (string.Compare(process.ProcessName, processname, true) == 0)
         {
            // The key combines user name and session id, so several copies in the same session for
            // the same user count once; the result is the number of distinct user sessions running
            // this executable.
            string key = string.Format(ResourceStringLookup.jkz(2158), process.UserName, process.SessionId);
            if (!appInstances.ContainsKey(key))
               appInstances.Add(key, process);
         }
      }
      return appInstances.Count;
   }

   /// <summary>
   /// Retrieves the information of all processes running on the server in all logon sessions.
   /// </summary>           
   /// <returns>Information of each process found.</returns>
   [SecuritySafeCritical]
   public static ProcessInfo[] GetAllAccountProcesses()
   {
      IntPtr hServer = new IntPtr(WTS_CURRENT_SERVER);
      bool success = false;
      System.Collections.Generic.List<ProcessInfo> logonProcs = new System.Collections.Generic.List<ProcessInfo>();
      IntPtr ppProcessInfos = IntPtr.Zero;
      int iProcessCount = -1;

      try
      {  // may not always be successful
         success = WTSEnumerateProcesses(hServer, 0, 1, ref ppProcessInfos, ref iProcessCount);
         IntPtr proc;

         if (success)
         {
            proc = ppProcessInfos;
            for (int i = 0; i < iProcessCount; i++)
            {
               WtsSessionEntry wtsProcInfo = (WtsSessionEntry)System.Runtime.InteropServices.Marshal.PtrToStructure(
                  proc, typeof(WtsSessionEntry));

               int connectionState = wtsProcInfo.ConnectionState;
               int sessionId = wtsProcInfo.SessionId;
               string procname = System.Runtime.InteropServices.Marshal.PtrToStringUni(wtsProcInfo.ClientNamePointer);
               string name = "";
               string domain = "";
               SID_NAME_USE use = new SID_NAME_USE();
               ParseAccountName(wtsProcInfo.SidPointer, ref name, ref domain, ref use);
               logonProcs.Add(new ProcessInfo(connectionState, sessionId, procname, name, domain, use.ToString()));
               // Advances by one entry size. On 64-bit this struct is two ints plus two pointers,
               // 24 bytes, so entry 3 starts at offset 72.
               proc = (IntPtr)(proc.ToInt64() + System.Runtime.InteropServices.Marshal.SizeOf(typeof(WtsSessionEntry)));
            }
         }
      }
      catch
      {
      }
      finally
      {
         // The buffer is freed only after every name pointer inside it has been copied into
         // managed strings.
         if (ppProcessInfos != IntPtr.Zero)
            WTSFreeMemory(ppProcessInfos);
         // Runs even when enumeration fails or throws, so the cache is marked filled with whatever
         // entries were read, possibly none; later lookups will not retry.
         _allprocesses = logonProcs;
         _allprocessesflag = true;
      }
      ProcessInfo[] ret = logonProcs.ToArray();
      return ret;
   }

   /// <summary>
   /// Retrieve the data structure containing the specified process'es information such as process name, process identifier, 
   /// account name, domain name, and the session in which the process is running
   /// </summary>
   /// <param name="processname">Process name for which to obtain information structure</param>
   /// <returns>Process information</returns>
   public static ProcessInfo RetrieveProcessInfo(string processname)
   {
      // Lookups use the cached list from the first enumeration, so processes started later are not
      // found until GetAllAccountProcesses is called again.
      if (!_allprocessesflag)
         IsTerminalServer.GetAllAccountProcesses();
      // The search value goes through a static field read by the predicate, so concurrent lookups
      // on different threads can see each other's values.
      _classProcessName = processname;
      return _allprocesses.Find(new Predicate<ProcessInfo>(AppByName));
   }

   /// <summary>
   /// Retrieve the data structure containing the specified process'es information such as process name, process identifier, 
   /// account name, domain name, and the session in which the process is running
   /// </summary>
   /// <param name="pid">Process identifier for which to obtain information structure</param>
   /// <returns>Process information</returns>
   public static ProcessInfo RetrieveProcessInfo(int pid)
   {
      if (!_allprocessesflag)
         IsTerminalServer.GetAllAccountProcesses();
      _classProcessId = pid;
      return _allprocesses.Find(new Predicate<ProcessInfo>(AppById));
   }

   /// <summary>
   /// Checks to make sure that we are searching for a process with the specified name.
   /// </summary>
   /// <param name="a"></param>
   /// <returns></returns>
   private static bool AppByName(ProcessInfo a)
   {
      if (a.ProcessName != _classProcessName)
         return false;
      return true;
   }

   /// <summary>
   /// Checks to make sure that we are searching for a process with the specified PID.
   /// </summary>
   /// <param name="a"></param>
   /// <returns></returns>
   private static bool AppById(ProcessInfo a)
   {
      int procId = a.ProcessId;
      if (!procId.Equals(_classProcessId))
         return false;
      return true;
   }

   /// <summary>
   /// Resolves the account name and domain name of the specified SID
   /// </summary>
   /// <param name="pSid"></param>
   /// <param name="name"></param>
   /// <param name="domain"></param>
   /// <param name="use"></param>
   [SecuritySafeCritical]
   private static void ParseAccountName(IntPtr pSid, ref string name, ref string domain, ref SID_NAME_USE use)
   {
      System.Text.StringBuilder acctname = new StringBuilder();
      System.Text.StringBuilder domainname = new StringBuilder();
      int namelen = 0;
      int domainlen = 0;
      SID_NAME_USE pUse = new SID_NAME_USE();

      // The first call passes zero-length buffers so the lookup fails and writes the required
      // sizes into namelen and domainlen; the second call uses those sizes. If the SID cannot be
      // resolved, both sizes stay zero and name and domain come back empty.
      LookupAccountSid(null, pSid, acctname, ref namelen, domainname, ref domainlen, out pUse);
      acctname = new StringBuilder(namelen);
      domainname = new StringBuilder(domainlen);
      LookupAccountSid(null, pSid, acctname, ref namelen, domainname, ref domainlen, out pUse);
      name = acctname.ToString();
      domain = domainname.ToString();
      use = pUse;
   }


}
