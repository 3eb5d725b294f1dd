/*
 * Wraps the Windows Remote Access Service API through platform invoke to list phonebook entries,
 * enumerate active dial-up connections, read traffic statistics, dial, and hang up.
 * LoadConnections fills the private state (connected flag, handle, byte counts, entry name,
 * duration) from the first active connection, and the properties read that state back, returning
 * empty or zero while not connected. LoadEntries fills the array behind Entries. Each enumeration
 * first passes one sized structure and, when RAS reports the buffer is too small, retries with a
 * larger array. DialUnattended stores its new handle in the same field that Disconnect(bool) later
 * hangs up.
 */
using System;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Drawing;

namespace PelreBex
{
    public class IsRAS
    {
		private const string ClassName = "IsRAS";
		private const int MaxBufferSize = 4096;

		/// <summary>
		/// Text of the form "h:m:s", set only by LoadConnections.
		/// </summary>
		private string duration;
		private string entryName;
		private string[] entries;
		private double bytesTransmitted;
		private double bytesReceived;
		private bool connected;
		/// <summary>
		/// Written by LoadConnections and DialUnattended; Disconnect(bool) hangs up whatever handle
		/// it holds at that moment.
		/// </summary>
		private IntPtr connectionHandle;
		/// <summary>
		/// The code RasGetConnectStatus returns once a handle no longer refers to a live
		/// connection; Disconnect uses it both to skip the hang-up and to end its wait loop.
		/// </summary>
		private int invalidHandleError = 6;

		#region "Dll"
		/// <summary>
		/// A class rather than a struct, so it is passed by reference and
		/// RasGetConnectionStatistics fills this same object in place.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public class RASSTATS
		{
			public int dwSize;
			public int dwBytesXmited;
			public int dwBytesRcved;
			public int dwFramesXmited;
			public int dwFramesRcved;
			public int dwCrcErr;
			public int dwTimeoutErr;
			public int dwAlignmentErr;
			public int dwHardwareOverrunErr;
			public int dwFramingErr;
			public int dwBufferOverrunErr;
			public int dwCompressionRatioIn;
			public int dwCompressionRatioOut;
			public int dwBps;
			public int dwConnectDuration;

			public RASSTATS()
			{
				// RAS reads dwSize to decide which layout it was given, so it must be set before
				// the object is passed.
				dwSize = Marshal.SizeOf(typeof(RASSTATS));
			}
		}

		[DllImport("Rasapi32.dll", SetLastError = true)]
		internal static extern int RasEnumConnectionsA(ref RASCONN lprasconn, ref int lpcb, ref int lpcConnections);

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct GUID
		{
			public UInt32 Data1;
			public UInt16 Data2;
			public UInt16 Data3;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Data4;
		}

		/// <summary>
		/// The fixed SizeConst lengths determine the marshaled size that callers store in dwSize
		/// before enumerating.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Auto)]
		public struct RASCONN
		{
			public int dwSize;
			public IntPtr hrasconn;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public string szEntryName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
			public string szDeviceType;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
			public string szDeviceName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szPhonebook;
			public int dwSubEntry;
		}

		private enum RasStepCode
		{
			Step0 = 0,
			Step1 = 1,
			Step2 = 2,
			Step3 = 3,
			Step4 = 4,
			Step5 = 5,
			Step6 = 6,
			Step7 = 7,
			Step8 = 8,
			Step9 = 9,
			Step10 = 10,
			Step11 = 11,
			Step12 = 12,
			Step13 = 13,
			Step14 = 14,
			Step15 = 15,
			Step16 = 16,
			Step17 = 17,
			Step18 = 18,
			Step4096 = 4096,
			Step4097 = 4097,
			Step4098 = 4098,
			Step4099 = 4099,
			Step8192 = 8192,
			Step8193 = 8193,
		}

		public IsRAS()
		{
		}

		[DllImport("RASAPI32", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern int RasGetConnectStatus(IntPtr hrasconn, ref RasConnStatus lprasconnstatus);

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct ConnectionId
		{
			private int first;
			private int second;
		}

		/// <summary>
		/// Size must be set before every status call, which is why Disconnect sets it again inside
		/// its polling loop.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct RasConnStatus
		{
			public int Size;
			public int State;
			public int ErrorCode;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
			public string DeviceType;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
			public string DeviceName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
			public string PhoneNumber;
		}
		#endregion

		/// <summary>
		/// Sizes a one-element array and calls RasEnumEntries, which reports the needed byte count
		/// in iSize and the entry count in iEntries. If there is more than one entry, it allocates
		/// that many structures and calls again with the returned iSize. Return codes are not
		/// checked.
		/// </summary>
		public void LoadEntries()
	    {
		    int iOffSet, iEntries = 1, iSize = 0;
		    RASENTRYNAME[] aEntryName;
		    int i, j;

		    iOffSet = Marshal.SizeOf(typeof(RASENTRYNAME));
		    iSize = iEntries * iOffSet;
		    aEntryName = new RASENTRYNAME[iEntries];

			// Every element passed in needs dwSize, both here and in the retry loop below.
			aEntryName[0].dwSize = iOffSet;

		    RasEnumEntries(null, null, aEntryName, ref iSize, out iEntries);

		    // With exactly one entry the first call has already filled element 0, so no second
		    // call is made.
		    if (iEntries > 1)
		    {
			    aEntryName = new RASENTRYNAME[iEntries];
			    for (i = 0; i < aEntryName.Length; i++)
			    {
				    aEntryName[i].dwSize = iOffSet;
			    }

			    RasEnumEntries(null, null, aEntryName, ref iSize, out iEntries);
		    }

			// The array length follows the entry count, so with no entries it is empty.
			entries = new string[Math.Min(iEntries, aEntryName.Length)];
			if (iEntries > 0)
			{
				for (j = 0; j < entries.Length; j++)
				{
					entries[j] = aEntryName[j].szEntryName;
				}
			}
	    }

		/// <summary>
		/// Returns every active connection, an empty array when there are none, and throws on any
		/// other RAS error. Example: with three connections the first call returns 603 and sets
		/// size to three structure sizes, so a three-element array is allocated and filled.
		/// </summary>
		public RASCONN[] GetActiveConnections()
		{
			RASCONN[] aConnections = null;
			RASCONN[] aConnection = { new RASCONN() };
			int size = 0;
			int nConnections = 0;
			uint nResult;

			aConnections = aConnection;
			aConnection[0].dwSize = Marshal.SizeOf(typeof(RASCONN));
			size = aConnection[0].dwSize;
			nResult = RasEnumConnections(aConnection, ref size, out nConnections);

			// 632 means RAS rejected the dwSize value, so retrying with a larger buffer would not
			// help.
			if (nResult == 632)
			{
				throw new Exception("Invalid RAS connection buffer size");
			}

			if (nResult == 603)
			{
				if (size != 0)
				{
					aConnections = new RASCONN[size / Marshal.SizeOf(typeof(RASCONN))];
					// Copying the first element carries its dwSize into the new array, where the
					// call checks it.
					aConnections[0] = aConnection[0];
					nResult = RasEnumConnections(aConnections, ref size, out nConnections);
				}
			}

			if (nResult != 0)
			{
				throw new Exception("Enum RAS error: " + nResult.ToString());
			}

			// Guards against a count larger than the array that was actually filled.
			if (nConnections > aConnections.Length)
			{
				throw new Exception("Remote Connections enum failed");
			}

			// Without this the single blank placeholder structure would be returned as if it were
			// a connection.
			if (nConnections == 0)
			{
				aConnections = new RASCONN[0];
			}
			return aConnections;
		}

		/// <summary>
		/// Sets connected to true up front and clears it on any enumeration error or when no
		/// connection exists, so the properties reflect only the latest call. Only the first
		/// connection listed is used.
		/// </summary>
		public void LoadConnections()
		{
			RASCONN connection = new RASCONN();
			int key = 0;
			int j = Marshal.SizeOf(typeof(RASCONN));
			int ret = -1;

			connected = true;

			connection.dwSize = Marshal.SizeOf(typeof(RASCONN));
			// The structure follows the platform's character set, so the matching API is called.
			RASCONN[] connections = { connection };
			ret = (int)RasEnumConnections(connections, ref j, out key);
			// With two or more active connections one structure is too small (603); the call is
			// repeated with room for all of them, and the first is examined.
			if (ret == 603 && j >= connection.dwSize)
			{
				connections = new RASCONN[j / connection.dwSize];
				connections[0].dwSize = connection.dwSize;
				ret = (int)RasEnumConnections(connections, ref j, out key);
			}
			// Element 0 is read even after a failure, but its fields are used only when ret is 0.
			connection = connections[0];
			if (ret != 0)
			{
				connected = false;
			}
			else
			{
				if (key > 0)
				{
					RASSTATS st = new RASSTATS();
					int seconds;
					int minutes;
					int hour;

					connectionHandle = connection.hrasconn;
					RasGetConnectionStatistics(connection.hrasconn, st);
					bytesTransmitted = st.dwBytesXmited;
					bytesReceived = st.dwBytesRcved;
					entryName = connection.szEntryName;
					// dwConnectDuration is in milliseconds. Example: 3,725,000 gives hour 1,
					// minutes 3725/60 − 60 = 2, seconds 3725 − 120 − 3600 = 5, so "1:2:5"; fields
					// are not zero-padded.
					hour = st.dwConnectDuration / 1000 / 3600;
					minutes = (st.dwConnectDuration) / 1000 / 60 - (hour * 60);
					seconds = (st.dwConnectDuration) / 1000 - (minutes * 60) - (hour * 60 * 60);
					duration = $"{hour.ToString()}:{minutes.ToString()}:{seconds.ToString()}";
				}
				else
				{
					connected = false;
				}
			}
		}

		/// <summary>
		/// This and the following properties hide values left over from an earlier connection once
		/// connected is false.
		/// </summary>
		public string Duration
		{
			get
			{
				if (connected != true)
					return "";
				return duration;
			}
		}

		/// <summary>
		/// Null until LoadEntries has run; there is no connected check here.
		/// </summary>
		public string[] Entries
		{
			get
			{
				return entries;
			}
		}

		public double BytesTransmitted
		{
			get
			{
				if (connected != true)
					return 0;
				return bytesTransmitted;
			}
		}

		public double BytesReceived
		{
			get
			{
				if (connected != true)
					return 0;
				return bytesReceived;
			}
		}

		public string ConnectionName
		{
			get
			{
				if (connected != true)
					return "";
				return entryName;
			}
		}

		public bool IsConnected
		{
			get
			{
				return connected;
			}
		}

		/// <summary>
		/// Matches entry names case-insensitively and returns the first match through the ref
		/// parameter. Exceptions thrown by GetActiveConnections are logged and reported as false,
		/// and connection is then left unchanged.
		/// </summary>
		public bool FindConnection(string connectionName, ref RASCONN connection)
		{
			RASCONN[] aConnections;
			RASCONN tempConnection = new RASCONN();
			int i;

			try
			{
				aConnections = GetActiveConnections();

				if (aConnections == null)
				{
					return false;
				}

				for (i = 0; i < aConnections.Length; i++)
				{
					tempConnection = aConnections[i];

					if (string.Compare(tempConnection.szEntryName, connectionName, true) == 0)
					{
						connection = tempConnection;
						return true;
					}
				}
			}
			catch (Exception e)
			{
				XPathErrorLogger.Log(e, 5, MethodBase.GetCurrentMethod().Name);
			}

			return false;
		}

		/// <summary>
		/// With a null notifier, RasDial runs synchronously and returns 0 on success, leaving the
		/// new handle in connectionHandle for Disconnect(bool). Empty phone and callback numbers
		/// leave those values to the phonebook entry.
		/// </summary>
		public int DialUnattended(string connection, string userName, string password, string domain, ref string errorMsg)
		{
			IntPtr rasConnHandle = IntPtr.Zero;
			int returnCode;
			RASDIALPARAMS rasDialParams = new RASDIALPARAMS();

			rasDialParams.dwSize = Marshal.SizeOf(typeof(RASDIALPARAMS));
			rasDialParams.szEntryName = connection;
			rasDialParams.szUserName = userName;
			rasDialParams.szPassword = password;
			rasDialParams.szDomain = domain;
			rasDialParams.szPhoneNumber = string.Empty;
			rasDialParams.szCallbackNumber = string.Empty;
			rasConnHandle = IntPtr.Zero;
			// RasDial needs a null handle to start a new connection.
			connectionHandle = IntPtr.Zero;

			returnCode = RasDial(IntPtr.Zero, null, ref rasDialParams, -1, rasConnHandle, ref connectionHandle);
			if (returnCode != 0)
			{
				// The text comes from RasGetErrorString by way of GetErrorMessage, which never
				// throws.
				errorMsg = GetErrorMessage((uint)returnCode);
				// A failed dial can still return a handle, which must be hung up to free it.
				if (connectionHandle != IntPtr.Zero)
				{
					RasHangUp(connectionHandle);
					connectionHandle = IntPtr.Zero;
				}
			}

			return returnCode;
		}

		/// <summary>
		/// Returns the InternetDial result code. The connection number it writes into the local
		/// variable is discarded, so this dial does not update connectionHandle, and
		/// Disconnect(bool) will not reach it; Disconnect by name can.
		/// </summary>
		public int DialAttended(string connection)
		{
			int whatever = 0;
			// 1 forces an online connection and lets the dial prompt show; 2 would force it unattended.
			return InternetDial(IntPtr.Zero, connection, 1, ref whatever, 0);
		}

    [DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
	public static extern uint RasHangUp(IntPtr hrasconn);

	/// <summary>
	/// Hangs up each active connection in turn; with wait set, each one can block for up to 20
	/// seconds.
	/// </summary>
	public void DisconnectAll(bool wait)
		{
			int i;
			RASCONN[] connections = GetActiveConnections();

			if (connections != null)
			{
				RASCONN tempConnection = new RASCONN();
				for (i = 0; i < connections.Length; i++)
				{
					tempConnection = connections[i];
					Disconnect(tempConnection.hrasconn, wait);
				}
			}
		}

		public void Disconnect(bool wait)
		{
			Disconnect(connectionHandle, wait);
		}

		public void Disconnect(string connectionName, bool wait)
		{
			RASCONN connection = new RASCONN();
			if (FindConnection(connectionName, ref connection))
			{
				Disconnect(connection.hrasconn, wait);
			}
		}

		/// <summary>
		/// Does nothing if the handle is already invalid. Otherwise it hangs up and, when wait is
		/// set, polls the status once per second until RasGetConnectStatus reports the
		/// invalid-handle code or 20,000 ms pass, which is at most 20 polls. Exceptions in the loop
		/// are swallowed.
		/// </summary>
		public void Disconnect(IntPtr handle, bool wait)
		{
			RasConnStatus status = new RasConnStatus();
			int returnCode;
			int timeoutPeriod;

			status.Size = Marshal.SizeOf(typeof(RasConnStatus));
			returnCode = RasGetConnectStatus(handle, ref status);
			timeoutPeriod = 20000;

			if (returnCode != invalidHandleError)
			{
				RasHangUp(handle);

				try
				{
					int timestamp = 0;
					int timeout = 1000;
					while (wait && returnCode != invalidHandleError && timestamp < timeoutPeriod)
					{
						timestamp += timeout;
						System.Threading.Thread.Sleep(timeout);
						status.Size = Marshal.SizeOf(typeof(RasConnStatus));
						returnCode = RasGetConnectStatus(handle, ref status);
					}
				}
				catch
				{
				}
			}
		}

		[DllImport("Rasapi32.dll", SetLastError = true)]
		internal static extern int RasEnumConnectionsA([In, Out] RASCONN[] lprasconn, [In, Out] ref int lpcb, out int lpcConnections);

		[DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
		public static extern int RasDial(IntPtr dummy, string lpszPhonebook, ref RASDIALPARAMS lpRasDialParams, int dwNotifierType, IntPtr lpvNotifier, ref IntPtr lphRasConn);

		[DllImport("rasapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern uint RasEnumConnections([In, Out] RASCONN[] lprasconn, [In, Out] ref int lpcb, out int lpcConnections);

		[DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
		internal static extern uint RasGetConnectionStatistics(IntPtr hrasconn, [In, Out] RASSTATS lprasconn);

		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Auto)]
		public struct RASDIALPARAMS
		{
			public int dwSize;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public string szEntryName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
			public string szPhoneNumber;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
			public string szCallbackNumber;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public string szUserName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public string szPassword;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string szDomain;
		}

		[DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
		public static extern uint RasEnumEntries(string reserved, string lpszPhonebook, [In, Out] RASENTRYNAME[] lprasentryname, ref int lpcb, out int lpcEntries);

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct RASENTRYNAME
		{
			public int dwSize;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public string szEntryName;
			public int dwFlags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
			public string szPhonebookPath;
		}

		[DllImport("wininet.dll", CharSet = CharSet.Auto)]
		public static extern int InternetDial(IntPtr hwnd, [In] string lpszConnectoid, uint dwFlags, ref int lpdwConnection, uint dwReserved);

		[DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
		public static extern uint RasGetErrorString(uint uErrorValue, StringBuilder lpszErrorString, [In] int cBufSize);

		[DllImport("user32.dll", CharSet = CharSet.Ansi)]
		private static extern int FormatMessageA(
			int dwFlags,
			IntPtr lpSource,
			int dwMessageId,
			int dwLanguageId,
			StringBuilder lpBuffer,
			int nSize,
			int Arguments
			);

		/// <summary>
		/// A nonzero return from RasGetErrorString is turned into an exception inside the try
		/// block, so every failure ends in the fallback text and the method itself never throws.
		/// </summary>
		internal static string GetErrorMessage(uint value)
		{
			string result = "";
      try
			{
        // The builder's capacity, 512 characters, is passed as the buffer size.
        StringBuilder sb = new StringBuilder(512);
        uint uretval = RasGetErrorString(value, sb, sb.Capacity);
        if (uretval > 0) 
          throw new Exception("Unable to get error msg from  RasGetErrorString()");
        else
          result = sb.ToString();
			}
			catch (Exception e)
			{
        result = $"Unable to format exception code {value.ToString()} {e.Message} ";
			}
			return result;
		}

		/// <summary>
		/// Several members share a value, so converting a number back to this enum can yield any of
		/// the names that have that value.
		/// </summary>
		internal enum RasConstants
		{
			Option16 = 16,
			Option128 = 128,
			Option15 = 15,
			Option21 = 21,
			Option256 = 256,
			Option128Alt = 128,
			Option128Second = 128,
			Option4096 = 4096,
			Option8192 = 8192,
			Option52429 = 52429,
			Option10 = 10,
			Option32 = 32,
			Option200 = 200,
			Option200Alt = 200,
			Option200Second = 200,
			Option1024 = 1024,
			Option256Alt = 256,
			Option256Second = 256,
			Option256Third = 256,
			Option15Alt = 15,
			Option0 = 0,
			Option8 = 8,
			Option600 = 600,
			BufferTooSmall = 603,
			Option632 = 632
		}

		/// <summary>
		/// ToString returns only name, so lists and string formatting show the entry name and never
		/// the user or password fields.
		/// </summary>
		public class IsDialParams
		{
			public string name;
			public string user;
			public string password;
			public string domain;

			public override string ToString()
			{
				return name;
			}
		}
	}
}
