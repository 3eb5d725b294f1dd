using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace IsUtils
{
	public class RemoteAccess
	{
		private const string conClassName = "IsRAS";
		private const int conBufferSize = 4096;

		private string duration;
		private string currentConnectionName;
		private string[] entries;
		private double bytesTransmitted;
		private double bytesReceived;
		private bool connected;
		private IntPtr connectionHandle;
		private int invalidHandleError = 6;

		internal enum RasConstant : int
		{
			MaxDeviceTypeLength = 16,
			MaxPhoneNumberLength = 128,
			MaxDomainLength = 15,
			MaxAddressLength = 21,
			MaxEntryNameLength = 256,
			MaxDeviceNameLength = 128,
			MaxCallbackLength = 128,
			DefaultBufferSize = 4096,
			LargeBufferSize = 8192,
			FillPattern = 52429,
			TimeoutSeconds = 10,
			MaxSessionKeyLength = 32,
			ConnectTimeoutMs = 200,
			PollIntervalMs = 200,
			RetryDelayMs = 200,
			ReceiveBufferSize = 1024,
			MaxUserNameLength = 256,
			MaxPasswordLength = 256,
			MaxPathLength = 256,
			MaxServiceLength = 15,
			None = 0,
			PollCount = 8,
			ErrorPending = 600,
			ErrorBufferTooSmall = 603,
			ErrorRetry = 632
		}

		private enum RasStateCode : int
		{
			StateIdle,
			StateOpening,
			StateListening,
			StatePaused,
			StateRunning,
			StateStopping,
			StateClosed,
			StateFailed,
			StateRetrying,
			StateWaiting,
			StateReady,
			StateBusy,
			StateSuspended,
			StateResuming,
			StateCanceled,
			StateTimedOut,
			StateInitializing,
			StateAborted,
			StateDone,
			CommandStart = 0x1000,
			CommandStop,
			CommandPause,
			CommandResume,
			EventStarted = 0x2000,
			EventStopped
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct RasReserved
		{
			private int reserved1;
			private int reserved2;
		}

		/// <summary>
		/// Size must be set to the marshalled size of this struct before each RasGetConnectStatus
		/// call.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct ConnectionStatus
		{
			public int Size;
			public int ConnectState;
			public int ErrorCode;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
			public string DeviceType;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
			public string PhoneNumber;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
			public string DeviceName;
		}

		/// <summary>
		/// Enumerates all RAS connections that are currently active on the calling system.
		/// </summary>
		[DllImport("Rasapi32.dll", EntryPoint = "RasEnumConnectionsA", SetLastError = true)]
		internal static extern int RasEnumConnectionsA(ref RASCONN LpRasConn, ref int lpcb, ref int lpcw);

		/// <summary>
		/// Retrieves a list of the RAS connections that are currently active on the calling computer.
		/// This is the Unicode version of the function.
		/// </summary>
		[DllImport("rasapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern uint RasEnumConnections
		([In, Out] RASCONN[] lprasconn, //buffer to receive connections data
			[In, Out] ref int lpcb, //size in bytes of buffer
			out int lpcConnections); //number of connections written to buffer

		[DllImport("Rasapi32.dll", EntryPoint = "RasEnumConnectionsA", SetLastError = true)]
		internal static extern int RasEnumConnectionsA(
			[In, Out] RASCONN[] lprasconn,
			[In, Out] ref int lpcb,
			out int lpcConnections);

		/// <summary>
		/// Retrieves the statistics of the active connection represented
		/// by the given handle.
		/// </summary>
		[DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
		internal static extern uint RasGetConnectionStatistics(
			IntPtr irasstate,
			[In, Out] RASSTATS stats);

		[DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
		public static extern uint RasHangUp(IntPtr hrasconn);

		/// <summary>
		/// Establishes a remote access connection between a remote
		/// access client and a remote access server.
		/// </summary>
		/// <param name="dummy">dummy</param>
		/// <param name="lpszPhonebook">Pointer to string containing path and 
		/// file name of phonebook file to use. If set to Null, 
		/// the function uses the currently selected file in RAS.</param>
		/// <param name="lpRasDialParams">User information (user name,password, domain)</param>
		/// <param name="dwNotifierType">Type of notification to use: 
		/// hwnd, function or none are currently supported: 0=hwnd, 1=fct, 2=none</param>
		/// <param name="lpvNotifier">Contains either the Window handle (hwnd) of the dialog message 
		/// notifier window, the short (16 bit) function pointer of a callback function, 
		/// or a NULL pointer (if no notification occurs). </param>
		/// <param name="lphRasConn">Pointer to handle that receives the connection handle 
		/// associated with this connection when it is created and returned by the function.</param>
		/// <returns></returns>
		[DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
		public static extern int RasDial(IntPtr dummy
			, String lpszPhonebook
			, ref RASDIALPARAMS lpRasDialParams
			, int dwNotifierType
			, IntPtr lpvNotifier
			, ref IntPtr lphRasConn);

		/// <summary>
		/// List names in a phonebook
		/// </summary>
		/// <param name="reserved">Pointer to a null-terminated string defined to support 
		/// Windows NT version 4.0 and later. If a 16-bit application calls this function, 
		/// this parameter is ignored.</param>
		/// <param name="lpszPhonebook">Pointer to the file path of a phonebook to use. 
		/// If set to NULL, it uses the currently selected file in RAS.</param>
		/// <param name="lprasentryname">ouput pointer to RASENTRYNAME array</param>
		/// <param name="lpcb">Pointer to a DWORD that specifies the size, in bytes, 
		/// of the buffer pointed to by the entry buffer (lprasentryname) parameter.</param>
		/// <param name="lpcEntries">Number of entries in array</param>
		/// <returns></returns>
		[DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
		public static extern uint RasEnumEntries(
			String reserved,
			String lpszPhonebook,
			[In, Out] RASENTRYNAME[] lprasentryname,
			ref int lpcb,
			out int lpcEntries);

		[DllImport("wininet.dll", CharSet = CharSet.Auto)]
		public static extern int InternetDial(IntPtr hwnd, [In] string lpszConnectoid, uint dwFlags, ref int lpdwConnection, uint dwReserved);

		/// <summary>
		/// Get string defining the RAS error that occurred.
		/// </summary>
		/// <param name="uErrorValue">Specifies the error code for which the API retrieves the corresponding error string. 
		/// This uErrorValue parameter can be within the range returned by the GetRasErrorMin/GetRasErrorMax methods.</param>
		/// <param name="lpszErrorString">Specifies a StringBuilder that receives a NULL-terminated string containing the corresponding error string. </param>
		/// <param name="cBufSize">Specifies the total number of characters in the lpszErrorString buffer passed in the lpszErrorString parameter.</param>
		/// <returns></returns>
		[DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
		public static extern uint RasGetErrorString(
			uint uErrorValue,
			StringBuilder lpszErrorString,
			[In] int cBufSize);

		[DllImport("RASAPI32", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern int RasGetConnectStatus(IntPtr hRasConn, ref ConnectionStatus lpRasConnStatus);

		[DllImport("user32.dll", EntryPoint = "FormatMessageA", CharSet = CharSet.Ansi)]
		private static extern int FormatMessage(
		int flags,
		IntPtr source,
		int messageId,
		int languageId,
		StringBuilder buffer,
		int size,
		int arguments);

		public RemoteAccess()
		{
		}

		public void LoadEntries()
		{
			int count = 1;
			int entrySize = 0;
			int bufferSize = 0;
			RASENTRYNAME[] entryNames = null;

			entrySize = Marshal.SizeOf(typeof(RASENTRYNAME));
			bufferSize = count * entrySize;
			entryNames = new RASENTRYNAME[count];
			entryNames[0].dwSize = entrySize;
			// The first call uses a one-element buffer to learn the entry count. A second call is
			// made only when more than one entry exists, and every element gets dwSize set first
			// because the native side reads it.
			RasEnumEntries(null, null, entryNames, ref bufferSize, out count);

			if (count > 1)
			{
				entryNames = new RASENTRYNAME[count];
				for (int i = 0; i < entryNames.Length; i++)
				{
					entryNames[i].dwSize = entrySize;
				}
				RasEnumEntries(null, null, entryNames, ref bufferSize, out count);
			}

			// The array takes the buffer length, not count. When count is zero, its single slot
			// stays null.
			entries = new string[entryNames.Length];
			if (count > 0)
			{
				for (int i = 0; i < entryNames.Length; i++)
				{
					entries[i] = entryNames[i].szEntryName;
				}
			}
		}

		public RASCONN[] GetActiveConnections()
		{
			RASCONN[] connections = new RASCONN[1];
			RASCONN[] result = connections;
			int bufferSize;
			int count;
			uint ret;

			connections[0].dwSize = Marshal.SizeOf(typeof(RASCONN));
			bufferSize = connections[0].dwSize;
			count = 0;
			ret = RasEnumConnections(connections, ref bufferSize, out count);
			// 632 gets its own message and is checked before the size retry, so it never reaches
			// the reallocation path.
			if (ret == 632u)
			{
				throw new Exception(ResourceStrings.GetMessage(18067));
			}

			// A 603 result means the one-slot buffer was too small, and bufferSize now holds the
			// bytes needed. For example, a need of twice the struct size gives a two-element
			// array. The first element is copied across so that result[0] carries dwSize for the
			// second call.
			if (ret == 603u)
			{
				if (bufferSize != 0)
				{
					result = new RASCONN[bufferSize / Marshal.SizeOf(typeof(RASCONN))];
					result[0] = connections[0];
					ret = RasEnumConnections(result, ref bufferSize, out count);
				}
			}

			if (ret != 0u)
			{
				throw new Exception(ResourceStrings.GetMessage(19814) + ret.ToString());
			}

			// A count larger than the array would mean reading past the buffer, so it is rejected
			// instead of returned.
			if (count > result.Length)
			{
				throw new Exception(ResourceStrings.GetMessage(20295));
			}

			// With no connections, an empty array is returned, never the one-slot probe buffer.
			if (count == 0)
			{
				result = new RASCONN[0];
			}

			return result;
		}

		/// <summary>
		/// Reads only the first active connection. Statistics,
		/// name and handle come from that connection alone, and connectionHandle is replaced, so
		/// Disconnect(bool) then targets it.
		/// </summary>
		public void LoadConnections()
		{
			// connected is set before the lookup and cleared on either failure path. The property
			// getters rely on it to blank their values.
			connected = true;

			// Pumps pending window messages, so other UI handlers can run before this method
			// continues.
			Application.DoEvents();

			RASCONN connection = new RASCONN();
			connection.dwSize = Marshal.SizeOf(typeof(RASCONN));
			connection.hrasconn = IntPtr.Zero;
			int bufferSize = 0;
			int count = 0;
			bufferSize = Marshal.SizeOf(typeof(RASCONN));

			RASCONN[] connections = new RASCONN[] { connection };
			uint ret = RasEnumConnections(connections, ref bufferSize, out count);
			// With more than one connection the one-slot buffer is too small (603); the call is
			// repeated with room for all of them.
			if (ret == 603u && bufferSize != 0)
			{
				connections = new RASCONN[bufferSize / Marshal.SizeOf(typeof(RASCONN))];
				connections[0] = connection;
				ret = RasEnumConnections(connections, ref bufferSize, out count);
			}
			if (ret != 0u)
			{
				connected = false;
				return;
			}
			connection = connections[0];

			if (count > 0)
			{
				RASSTATS stats = new RASSTATS();
				connectionHandle = connection.hrasconn;
				RasGetConnectionStatistics(connection.hrasconn, stats);
				currentConnectionName = connection.szEntryName;

				int hours = 0;
				int minutes = 0;
				int seconds = 0;
				// dwConnectDuration is in milliseconds. For example, 3725000 ms gives 1 hour, 62 -
				// 60 = 2 minutes and 3725 - 120 - 3600 = 5 seconds. Each unit subtracts the larger
				// ones so that the parts add back to the total.
				hours = stats.dwConnectDuration / 1000 / 3600;
				minutes = stats.dwConnectDuration / 1000 / 60 - hours * 60;
				seconds = stats.dwConnectDuration / 1000 - minutes * 60 - hours * 3600;

				duration = hours.ToString() + ResourceStrings.GetMessage(18594)
					+ minutes.ToString() + ResourceStrings.GetMessage(18642)
					+ seconds.ToString() + ResourceStrings.GetMessage(18740);
				// The int counters are widened to double for the public properties.
				bytesTransmitted = stats.dwBytesXmited;
				bytesReceived = stats.dwBytesRcved;
				return;
			}

			connected = false;
		}

		/// <summary>
		/// The getters below return empty text or zero while not connected, so stale values from an
		/// earlier LoadConnections are hidden.
		/// </summary>
		public string Duration
		{
			get
			{
				if (!connected)
				{
					return "";
				}
				return duration;
			}
		}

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
				if (!connected)
				{
					return 0d;
				}
				return bytesTransmitted;
			}
		}

		public double BytesReceived
		{
			get
			{
				if (!connected)
				{
					return 0d;
				}
				return bytesReceived;
			}
		}

		public string ConnectionName
		{
			get
			{
				if (!connected)
				{
					return "";
				}
				return currentConnectionName;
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
		/// The name match ignores case, and the first match wins. Failures in enumeration are
		/// logged and reported as false, so callers cannot tell an error apart from no match.
		/// </summary>
		public bool FindConnection(string connectionName, ref RASCONN connection)
		{
			try
			{
				RASCONN[] connections = GetActiveConnections();
				if (connections != null)
				{
					for (int i = 0; i < connections.Length; i++)
					{
						RASCONN activeConnection = connections[i];
						if (string.Compare(activeConnection.szEntryName, connectionName, true) == 0)
						{
							connection = activeConnection;
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex, 5, ResourceStrings.GetMessage(18837));
			}
			return false;
		}

		public int DialUnattended(string connection, string userName, string password, string domain, ref string errorMsg)
		{
			RASDIALPARAMS dialParams = new RASDIALPARAMS();
			dialParams.dwSize = Marshal.SizeOf(typeof(RASDIALPARAMS));
			dialParams.szEntryName = connection;
			dialParams.szPhoneNumber = string.Empty;
			dialParams.szCallbackNumber = string.Empty;
			dialParams.szUserName = userName;
			dialParams.szPassword = password;
			dialParams.szDomain = domain;

			IntPtr notifier = IntPtr.Zero;
			// A handle left from an earlier dial would make RasDial resume that one instead.
			connectionHandle = IntPtr.Zero;
			// The handle is written into connectionHandle through ref, so a later Disconnect(bool)
			// hangs up this dial.
			int ret = RasDial(IntPtr.Zero, null, ref dialParams, -1, notifier, ref connectionHandle);
			// errorMsg is only assigned on failure. On success it keeps whatever the caller passed
			// in.
			if (ret != 0)
			{
				errorMsg = GetErrorText((uint)ret);
				if (connectionHandle != IntPtr.Zero)
				{
					RasHangUp(connectionHandle);
					connectionHandle = IntPtr.Zero;
				}
			}
			return ret;
		}

		/// <summary>
		/// The InternetDial result is passed through unchanged, and the connection id it fills is
		/// discarded. Flag 1 forces an online connection and lets the dial prompt show.
		/// </summary>
		public int DialAttended(string connection)
		{
			int connectionId = 0;
			uint flags = 1u;
			return InternetDial(IntPtr.Zero, connection, flags, ref connectionId, 0u);
		}

		/// <summary>
		/// Each active connection goes through Disconnect(handle, wait), so with wait set the total
		/// time can reach 20 s per connection.
		/// </summary>
		public void DisconnectAll(bool wait)
		{
			RASCONN[] connections = GetActiveConnections();
			if (connections != null)
			{
				for (int i = 0; i < connections.Length; i++)
				{
					RASCONN connection = connections[i];
					Disconnect(connection.hrasconn, wait);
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
		/// Checks status before hanging up. Error 6 (invalidHandleError) means the handle no longer
		/// names a live connection, so it returns without calling RasHangUp. With wait set, it
		/// polls once per second until that error comes back or 20000 ms pass, which is at most 20
		/// polls. Any exception during the wait is swallowed, so callers get no signal that the
		/// line may still be open.
		/// </summary>
		public void Disconnect(IntPtr handle, bool wait)
		{
			ConnectionStatus status = new ConnectionStatus();
			status.Size = Marshal.SizeOf(typeof(ConnectionStatus));
			int ret = RasGetConnectStatus(handle, ref status);
			int timeout = 20000;
			if (ret == invalidHandleError)
			{
				return;
			}

			RasHangUp(handle);
			try
			{
				int elapsed = 0;
				int interval = 1000;
				while (wait && ret != invalidHandleError && elapsed < timeout)
				{
					elapsed += interval;
					Thread.Sleep(interval);
					// RasGetConnectStatus expects Size to be set on every call, so it is set again
					// before each poll.
					status.Size = Marshal.SizeOf(typeof(ConnectionStatus));
					ret = RasGetConnectStatus(handle, ref status);
				}
			}
			catch
			{
			}
		}

		internal static string GetErrorText(uint errorCode)
		{
			string text = "";
			try
			{
				StringBuilder buffer = new StringBuilder(512);
				// A nonzero return is turned into an exception, so the catch builds a text holding
				// both the code and the reason.
				if (RasGetErrorString(errorCode, buffer, buffer.Capacity) > 0u)
				{
					throw new Exception(ResourceStrings.GetMessage(19010));
				}
				text = buffer.ToString();
			}
			catch (Exception ex)
			{
				text = string.Format(ResourceStrings.GetMessage(19048), errorCode, ex.Message);
			}
			return text;
		}

		public class IsDialParams
		{
			public string name = null;
			public string user = null;
			public string password = null;
			public string domain = null;

			public override string ToString()
			{
				return name;
			}
		}

		/// <summary>
		/// Declared as a class, so it is passed by reference and its fields are filled in place.
		/// dwSize is initialised from its own marshalled size because the native call validates it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public class RASSTATS
		{
			public int dwSize = Marshal.SizeOf(typeof(RASSTATS));
			public int dwBytesXmited = 0;
			public int dwBytesRcved = 0;
			public int dwFramesXmited = 0;
			public int dwFramesRcved = 0;
			public int dwCrcErr = 0;
			public int dwTimeoutErr = 0;
			public int dwAlignmentErr = 0;
			public int dwHardwareOverrunErr = 0;
			public int dwFramingErr = 0;
			public int dwBufferOverrunErr = 0;
			public int dwCompressionRatioIn = 0;
			public int dwCompressionRatioOut = 0;
			public int dwBps = 0;
			public int dwConnectDuration = 0;
		};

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
		/// Pack = 4 and the fixed string lengths set the native layout. Marshal.SizeOf of this
		/// struct is what goes into dwSize and the byte counts, so changing a field changes every
		/// size calculation above.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Auto)]
		public struct RASCONN
		{
			public int dwSize;
			public IntPtr hrasconn;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256 + 1)]
			public string szEntryName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16 + 1)]
			public string szDeviceType;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128 + 1)]
			public string szDeviceName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 259 + 1)]
			public string szPhonebook;
			public int dwSubEntry;
		}

		/// <summary>
		/// The field order and string lengths must stay as they are. dwSize is taken from the
		/// marshalled size before dialling.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Auto)]
		public struct RASDIALPARAMS
		{
			public int dwSize;
			/// <summary>
			/// Name or phone book entry to use
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256 + 1)]
			public string szEntryName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128 + 1)]
			public string szPhoneNumber;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128 + 1)]
			public string szCallbackNumber;
			/// <summary>
			/// User name to dial with 
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256 + 1)]
			public string szUserName;
			/// <summary>
			/// Password to dial with
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256 + 1)]
			public string szPassword;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 15 + 1)]
			public string szDomain;
		}

		/// <summary>
		/// dwSize must be set on every element before RasEnumEntries is called.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct RASENTRYNAME
		{
			public int dwSize;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256 + 1)]
			public string szEntryName;
			public int dwFlags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260 + 1)]
			public string szPhonebookPath;
		}
	}
}
