/*
 * File: IsRAS.cs
 * Namespace: PelreBex
 * Description: Interface layer to access Windows Remote Access Services
 * Contents:
 *	 IsRAS
 */
using System;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using PelreBex;

namespace PelreBex
{
	/**
	 * Class to manage all the aspects of connecting and disconnecting from dial up
	 * connections
	 */
	public class IsRAS
	{
		#region Private variables
		/** Class name to be used in exceptions (for identification purposes) */
		const string _cs = "IsRAS";
		
		/** Error buffer size */
		const int RAS_MAXLINEBUFFER = 4096;
		
		/** Error code returned once a connection handle is no longer valid */
		private int _invalidHandleError = 6;

		/** Connection duration */
		private string _duration;
		
		/** Connection name */
		private string _connectionName;

		/** Array containing all the connection names */
		private string[] _entries;

		/** Data sent so far */
		private double _byteCountSent;

		/** Data received so far */
		private double _byteCountReceived;

		/** Am I connected or not? */
		private bool _connected = false;

		/** Handle for the connection */
		private IntPtr _handle;
		#endregion
		
		#region Private API functions
		// GENERAL PURPOSE API FUNCTIONS
		/**
		 * Enumerate the active connections (ANSI entry point, single structure)
		 * 
		 * @param lpRASCONN			First connection structure
		 * @param lpcb				Size of the buffer, in bytes
		 * @param lpcConnections	Number of connections
		 */
		[DllImport("Rasapi32.dll", SetLastError=true, EntryPoint="RasEnumConnectionsA")]
		internal static extern int RasEnumConnectionsA(ref PelreBex.IsRAS.RASCONN lpRASCONN, ref Int32 lpcb,	ref Int32 lpcConnections);
		
		/**
		 * Enumerate the active connections
		 * 
		 * @param lprasconn			Array receiving the connection structures
		 * @param lpcb				Size of the buffer, in bytes
		 * @param lpcConnections	Number of connections
		 */
		[DllImport("rasapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern uint RasEnumConnections([In, Out] PelreBex.IsRAS.RASCONN[] lprasconn,	[In, Out] ref Int32 lpcb, out Int32 lpcConnections);

		/**
		 * Enumerate the active connections (ANSI entry point)
		 * 
		 * @param lpRASCONN			Array receiving the connection structures
		 * @param lpcb				Size of the buffer, in bytes
		 * @param lpcConnections	Number of connections
		 */
		[DllImport("Rasapi32.dll", SetLastError=true, EntryPoint="RasEnumConnectionsA")]
		internal static extern int RasEnumConnectionsA([In, Out] PelreBex.IsRAS.RASCONN[] lpRASCONN,	[In, Out] ref Int32 lpcb, out Int32 lpcConnections);

		/**
		 * Retrieve statistics for the current connection
		 * 
		 * @param hrasconn			Connection handle
		 * @param lprasstats		Structure contatining connection statistics
		 */
		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		internal static extern UInt32 RasGetConnectionStatistics(IntPtr hrasconn, [In, Out] PelreBex.IsRAS.RASSTATS lprasstats);

		/**
		 * Terminates a remote access connection
		 * 
		 * @param hrasconn			Connection handle.
		 */
		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		public static extern UInt32 RasHangUp(IntPtr hrasconn);

		/**
		 * Establishes a connection to the server
		 * 
		 * @param dummy				No longer used.
		 * @param lpszPhonebook		Name of the phonebook file. If this parameter is NULL, the default phone book file is used.
		 * @param lpRasDialParams	RASDIALPARAMS structure that specifies calling parameters used to establish the connection.
		 * @param dwNotifierType	Specifies the type of notification used.
		 * @param lpvNotifier		Notification target, or zero for a synchronous call.
		 * @param lphRasConn		When the function returns, receives the connection handle.
		 */
		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		public static extern Int32 RasDial(IntPtr dummy, string lpszPhonebook, ref IsRAS.RASDIALPARAMS lpRasDialParams, Int32 dwNotifierType, IntPtr lpvNotifier, ref IntPtr lphRasConn);

		/**
		 * Enumerates dial-up entries.
		 * 
		 * @param reserved			Reserved; must be NULL
		 * @param lpszPhonebook		Name of the phonebook file. If this parameter is NULL, the default phone book file is used.
		 * @param lprasentryname	Buffer that receives an array of RASENTRYNAME structures, one for each phonebook entry read.
		 * @param lpcb				Size, in bytes, of the buffer. When the function returns, receives the number of bytes needed.
		 * @param lpcEntries		Receives the number of RASENTRYNAME structures returned.
		 */
		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		public static extern UInt32 RasEnumEntries(string reserved, string lpszPhonebook, [In, Out] IsRAS.RASENTRYNAME[] lprasentryname, ref Int32 lpcb, out Int32 lpcEntries);

		/**
		 * Dials a connection through the Internet dialer.
		 * 
		 * @param hwnd				Parent window to be used for any user interface that may be required to establish the connection.
		 * @param lpszConnectoid	Name of the dial-up connection to use.
		 * @param dwFlags			Dialing options.
		 * @param lpdwConnection	Receives the connection number.
		 * @param dwReserved		Reserved, must be 0
		 */
		[DllImport("wininet.dll", CharSet=CharSet.Auto)]
		public static extern int InternetDial(IntPtr hwnd, [In] string lpszConnectoid, UInt32 dwFlags, ref int lpdwConnection, UInt32 dwReserved);

		/**
		 * Retrieves the text of a remote access error.
		 * 
		 * @param uErrorValue		Error number.
		 * @param lpszErrorString	Buffer used to receive the error string.
		 * @param cBufSize			Length of lpszErrorString, in characters.
		 */
		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		public static extern UInt32 RasGetErrorString(UInt32 uErrorValue, StringBuilder lpszErrorString, [In] int cBufSize);

		/**
		 * Retrieves information about the current status of a remote access connection
		 * 
		 * @param hrasconn			Connection handle.
		 * @param lprasconnstatus	Structure containing connection status.
		 */
		[DllImport("RASAPI32",SetLastError=true, CharSet=CharSet.Auto)]
		static extern Int32 RasGetConnectStatus(IntPtr hrasconn, ref IsRAS.RasConnectStatus lprasconnstatus);

		/**
		 * Format Message Method.
		 */
		[DllImport("user32.dll", CharSet=CharSet.Ansi, EntryPoint="FormatMessageA")]
		static extern int FormatMessage(int flags, IntPtr source, int messageId, int languageId, StringBuilder buffer, int size, int arguments);
		#endregion

		#region Public methods
		/**
		 * Reads the names of all the phonebook entries
		 */
		public void LoadEntries()
		{
			int count = 1;
			int structSize = 0;
			int bufferSize = 0;
			IsRAS.RASENTRYNAME[] entries = null;

			structSize = Marshal.SizeOf(typeof(IsRAS.RASENTRYNAME));
			bufferSize = count * structSize;
			entries = new IsRAS.RASENTRYNAME[count];
			// RasEnumEntries checks dwSize on the first element to pick the structure version, so
			// it must be set before every call.
			entries[0].dwSize = structSize;
			// The first call uses a one-entry buffer. When there are more entries, it reports the
			// needed byte size in bufferSize and the entry count in count, and the second call
			// uses both.
			RasEnumEntries(null, null, entries, ref bufferSize, out count);

			if (count > 1)
			{
				entries = new IsRAS.RASENTRYNAME[count];
				for (int i = 0; i < entries.Length; i++)
				{
					entries[i].dwSize = structSize;
				}
				RasEnumEntries(null, null, entries, ref bufferSize, out count);
			}

			// When there are no entries, the array is empty.
			_entries = new string[count > 0 ? entries.Length : 0];
			if (count > 0)
			{
				for (int i = 0; i < entries.Length; i++)
				{
					_entries[i] = entries[i].szEntryName;
				}
			}
		}

		/**
		 * Returns all the active connections
		 */
		public IsRAS.RASCONN[] GetActiveConnections()
		{
			IsRAS.RASCONN[] connections = new IsRAS.RASCONN[1];
			IsRAS.RASCONN[] result = connections;
			connections[0].dwSize = Marshal.SizeOf(typeof(IsRAS.RASCONN));
			int bufferSize = connections[0].dwSize;
			int count = 0;

			uint ret = RasEnumConnections(connections, ref bufferSize, out count);
			// Code 632 is the RAS "invalid size" result, raised when dwSize does not match the
			// layout the API expects.
			if (ret == 632)
			{
				throw new Exception(StringTable.Lookup(42153));
			}

			// Code 603 is the RAS "buffer too small" result; bufferSize now holds the bytes
			// required, so the array is regrown to that many structures and the call is retried.
			if (ret == 603 && bufferSize != 0)
			{
				result = new IsRAS.RASCONN[bufferSize / Marshal.SizeOf(typeof(IsRAS.RASCONN))];
				// Copying the first element carries its dwSize into the new array, which the API
				// checks to identify the structure version.
				result[0] = connections[0];
				ret = RasEnumConnections(result, ref bufferSize, out count);
			}

			if (ret != 0)
			{
				throw new Exception(StringTable.Lookup(42850) + ret.ToString());
			}
			// A count larger than the array would make the returned entries meaningless, so it is
			// rejected.
			if (count > result.Length)
			{
				throw new Exception(StringTable.Lookup(42799));
			}
			// With no connections, the one-element probe array would otherwise be returned holding
			// an empty structure, so it is replaced by an empty array.
			if (count == 0)
			{
				result = new IsRAS.RASCONN[0];
			}
			return result;
		}

		/**
		 * Reads the state and the statistics of the current connection
		 */
		public void LoadConnections()
		{
			// The flag is set up front and cleared on every exit that finds no connection, so the
			// properties below report empty values unless statistics were actually read.
			_connected = true;

			IsRAS.RASCONN connection = new IsRAS.RASCONN();
			connection.dwSize = Marshal.SizeOf(typeof(IsRAS.RASCONN));
			connection.hrasconn = IntPtr.Zero;
			int bufferSize = 0;
			int count = 0;
			bufferSize = Marshal.SizeOf(typeof(IsRAS.RASCONN));

			// Only the first active connection is read. With more than one, a single structure is
			// too small (603), so the call is repeated with room for all of them.
			IsRAS.RASCONN[] connections = new IsRAS.RASCONN[] { connection };
			uint ret = RasEnumConnections(connections, ref bufferSize, out count);
			if (ret == 603 && bufferSize >= connection.dwSize)
			{
				connections = new IsRAS.RASCONN[bufferSize / connection.dwSize];
				connections[0].dwSize = connection.dwSize;
				ret = RasEnumConnections(connections, ref bufferSize, out count);
			}
			if (ret != 0)
			{
				_connected = false;
				return;
			}
			connection = connections[0];

			if (count > 0)
			{
				IsRAS.RASSTATS stats = new IsRAS.RASSTATS();
				// The handle is kept so that Disconnect(bool) can later hang up this same
				// connection.
				_handle = connection.hrasconn;
				RasGetConnectionStatistics(connection.hrasconn, stats);
				_connectionName = connection.szEntryName;

				int hours = 0;
				int minutes = 0;
				int seconds = 0;
				// The duration arrives in milliseconds and is split into whole hours, minutes and
				// seconds. For example, 3725000 ms gives 1 hour, 62 - 60 = 2 minutes and 3725 -
				// 120 - 3600 = 5 seconds.
				hours = stats.dwConnectDuration / 1000 / 3600;
				minutes = stats.dwConnectDuration / 1000 / 60 - hours * 60;
				seconds = stats.dwConnectDuration / 1000 - minutes * 60 - hours * 3600;

				_duration = hours.ToString() + StringTable.Lookup(42587) + minutes.ToString() + StringTable.Lookup(42537) + seconds.ToString() + StringTable.Lookup(42559);
				_byteCountSent = stats.dwBytesXmited;
				_byteCountReceived = stats.dwBytesRcved;
				return;
			}

			_connected = false;
		}
		#endregion

		#region Properties
		/** Connection duration */
		public string Duration
		{
			get
			{
				// Every value reads empty or zero while disconnected, even if an earlier
				// LoadConnections stored data.
				if (!_connected)
				{
					return "";
				}
				return _duration;
			}
		}

		/** All the phonebook entry names */
		public string[] Entries
		{
			get
			{
				return _entries;
			}
		}

		/** Data sent so far */
		public double BytesTransmitted
		{
			get
			{
				if (!_connected)
				{
					return 0d;
				}
				return _byteCountSent;
			}
		}

		/** Data received so far */
		public double BytesReceived
		{
			get
			{
				if (!_connected)
				{
					return 0d;
				}
				return _byteCountReceived;
			}
		}

		/** Connection name */
		public string ConnectionName
		{
			get
			{
				if (!_connected)
				{
					return "";
				}
				return _connectionName;
			}
		}

		/** Am I connected or not? */
		public bool IsConnected
		{
			get
			{
				return _connected;
			}
		}
		#endregion

		#region Connection management
		/**
		 * Looks for an active connection by its entry name
		 * 
		 * @param connectionName	Name of the connection
		 * @param connection		Receives the connection found
		 */
		public bool FindConnection(string connectionName, ref IsRAS.RASCONN connection)
		{
			try
			{
				IsRAS.RASCONN[] connections = GetActiveConnections();
				if (connections != null)
				{
					foreach (IsRAS.RASCONN current in connections)
					{
						// The entry name comparison ignores case, and the first match wins.
						if (string.Compare(current.szEntryName, connectionName, true) == 0)
						{
							connection = current;
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Enumeration failures are logged and reported as "not found" rather than thrown.
				ErrorLogger.Log(ex, 5, StringTable.Lookup(42657));
			}
			return false;
		}

		/**
		 * Dials a connection without prompting the user
		 * 
		 * @param connection		Name of the phonebook entry
		 * @param userName			User name
		 * @param password			Password
		 * @param domain			Domain
		 * @param errorMsg			Receives the error text when dialing fails
		 */
		public int DialUnattended(string connection, string userName, string password, string domain, ref string errorMsg)
		{
			IsRAS.RASDIALPARAMS dialParams = new IsRAS.RASDIALPARAMS();
			// dwSize must match the marshalled layout, or RasDial rejects the structure.
			dialParams.dwSize = Marshal.SizeOf(typeof(IsRAS.RASDIALPARAMS));
			dialParams.szEntryName = connection;
			// Empty phone and callback numbers make RasDial use the values stored in the phonebook
			// entry.
			dialParams.szPhoneNumber = string.Empty;
			dialParams.szCallbackNumber = string.Empty;
			dialParams.szUserName = userName;
			dialParams.szPassword = password;
			dialParams.szDomain = domain;

			IntPtr notifier = IntPtr.Zero;
			// RasDial needs a null handle to start a new connection.
			_handle = IntPtr.Zero;
			// A notifier type of -1 with a zero notifier makes RasDial run synchronously. _handle
			// receives the new connection handle, which Disconnect(bool) later uses.
			int ret = RasDial(IntPtr.Zero, null, ref dialParams, -1, notifier, ref _handle);
			if (ret != 0)
			{
				// A nonzero result is a RAS error code, so it is turned into text here. The
				// numeric code is still returned to the caller.
				errorMsg = GetErrorText((uint)ret);
				// A failed dial can still return a handle, which must be hung up to free it.
				if (_handle != IntPtr.Zero)
				{
					RasHangUp(_handle);
					_handle = IntPtr.Zero;
				}
			}
			return ret;
		}

		/**
		 * Dials a connection through the Internet dialer
		 * 
		 * @param connection		Name of the phonebook entry
		 */
		public int DialAttended(string connection)
		{
			// The dialer writes its connection number here, but it is not kept.
			int connectionNumber = 0;
			uint flags = 1;
			return InternetDial(IntPtr.Zero, connection, flags, ref connectionNumber, 0);
		}

		/**
		 * Hangs up all the active connections
		 * 
		 * @param wait				Wait until each connection is released
		 */
		public void DisconnectAll(bool wait)
		{
			IsRAS.RASCONN[] connections = GetActiveConnections();
			if (connections != null)
			{
				foreach (IsRAS.RASCONN connection in connections)
				{
					// Each connection is hung up in turn. When wait is true, each one can take up
					// to 20 seconds, one after another.
					Disconnect(connection.hrasconn, wait);
				}
			}
		}

		/**
		 * Hangs up the current connection
		 * 
		 * @param wait				Wait until the connection is released
		 */
		public void Disconnect(bool wait)
		{
			Disconnect(_handle, wait);
		}

		/**
		 * Hangs up a connection by its entry name
		 * 
		 * @param connectionName	Name of the connection
		 * @param wait				Wait until the connection is released
		 */
		public void Disconnect(string connectionName, bool wait)
		{
			IsRAS.RASCONN connection = new IsRAS.RASCONN();
			// When no active connection has this name, nothing is done.
			if (FindConnection(connectionName, ref connection))
			{
				Disconnect(connection.hrasconn, wait);
			}
		}

		/**
		 * Hangs up a connection by its handle
		 * 
		 * @param handle			Connection handle
		 * @param wait				Wait (up to 20 seconds) until the connection is released
		 */
		public void Disconnect(IntPtr handle, bool wait)
		{
			IsRAS.RasConnectStatus status = new IsRAS.RasConnectStatus();
			status.size = Marshal.SizeOf(typeof(IsRAS.RasConnectStatus));
			// The status call comes first so that an already released handle returns at once,
			// without calling RasHangUp on it.
			int ret = RasGetConnectStatus(handle, ref status);
			int timeout = 20000;

			if (ret == _invalidHandleError)
			{
				return;
			}

			// RasHangUp returns before the line is actually released. When wait is true, the loop
			// polls once a second until the status call reports an invalid handle or 20 seconds
			// have passed.
			RasHangUp(handle);
			try
			{
				int elapsed = 0;
				int interval = 1000;
				while (wait && ret != _invalidHandleError && elapsed < timeout)
				{
					elapsed += interval;
					Thread.Sleep(interval);
					// dwSize is set again before each poll, so the structure passed on every call
					// carries the size the API expects.
					status.size = Marshal.SizeOf(typeof(IsRAS.RasConnectStatus));
					ret = RasGetConnectStatus(handle, ref status);
				}
			}
			catch
			{
			}
		}

		/**
		 * Returns the text for a remote access error code
		 * 
		 * @param errorCode			Error number
		 */
		internal static string GetErrorText(uint errorCode)
		{
			string result = "";
			try
			{
				// The capacity is passed as the buffer length in characters, so the API never
				// writes past 512.
				StringBuilder buffer = new StringBuilder(512);
				// A nonzero return means the error text could not be retrieved. The exception then
				// routes to the catch block, which builds a message from the code and the failure
				// text.
				if (RasGetErrorString(errorCode, buffer, buffer.Capacity) > 0)
				{
					throw new Exception(StringTable.Lookup(39314));
				}
				result = buffer.ToString();
			}
			catch (Exception ex)
			{
				result = string.Format(StringTable.Lookup(39753), errorCode, ex.Message);
			}
			return result;
		}
		#endregion

		#region Public internal structures
		/**
		 * Internet Dialup Connection Structure.
		 */
		public class IsDialParams
		{
			public string name;
			public string user;
			public string password;
			public string domain;

			/** Screen formatting */
			public override string ToString()
			{
				return name;
			}
		}

		/**
		 * Network Statistics Structure
		 */
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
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

			/** Standard Constructor */
			public RASSTATS()
			{
				// The size is filled in at construction because RasGetConnectionStatistics checks
				// it before filling the rest.
				this.dwSize = Marshal.SizeOf(typeof(IsRAS.RASSTATS));
			}
		}

		/**
		 * GUID Structure.
		 */
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct GUID
		{
			public uint Data1;
			public ushort Data2;
			public ushort Data3;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
			public byte[] Data4;
		}
	
		/**
		 * Remote Access Connection Structure.
		 */
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto, Pack=4)]
		public struct RASCONN
		{
			public int dwSize;
			public IntPtr hrasconn;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=257)]
			public string szEntryName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=17)]
			public string szDeviceType;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=129)]
			public string szDeviceName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
			public string szPhonebook;
			public int dwSubEntry;
		}
	
		/**
		 * Remote Access Comnnect Parameters Structure.
		 */
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto, Pack=4)]
		public struct RASDIALPARAMS
		{
			public int dwSize;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=257)]
			public string szEntryName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=129)]
			public string szPhoneNumber;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=129)]
			public string szCallbackNumber;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=257)]
			public string szUserName; 
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=257)]
			public string szPassword; 
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)]
			public string szDomain;
		}

		/**
		 * Enumerated Dial-up Entry Structure.
		 */
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct RASENTRYNAME
		{
			public int dwSize;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=257)]
			public string szEntryName;
			public int dwFlags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=261)]
			public string szPhonebookPath;
		}
		#endregion

		#region Private internal structures
		/**
		 * Reserved pair structure
		 */
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		internal struct ReservedPair
		{
			private int reserved1;
			private int reserved2;
		}

		/**
		 * Remote Access Connection Status Structure.
		 */
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		internal struct RasConnectStatus 
		{
			public int size;
			public int connectionState;
			public int errorCode;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=17)]
			public string deviceType;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=129)]
			public string deviceName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=129)]
			public string phoneNumber;
		}
		#endregion

		#region Readonly API constants
		/** Remote Access API constants */
		internal enum RasConstant : int
		{
			Flag16 = 16,
			Flag128A = 128,
			Flag15A = 15,
			Flag21 = 21,
			Flag256A = 256,
			Flag128B = 128,
			Flag128C = 128,
			Flag4096 = 4096,
			Flag8192 = 8192,
			Flag52429 = 52429,
			Flag10 = 10,
			Flag32 = 32,
			Flag200A = 200,
			Flag200B = 200,
			Flag200C = 200,
			Flag1024 = 1024,
			Flag256B = 256,
			Flag256C = 256,
			Flag256D = 256,
			Flag15B = 15,
			Flag0 = 0,
			Flag8 = 8,
			Flag600 = 600,
			Flag603 = 603,
			Flag632 = 632,
		}
		
		private enum RasDialOption : int
		{
			Option0 = 0,
			Option1 = 1,
			Option2 = 2,
			Option3 = 3,
			Option4 = 4,
			Option5 = 5,
			Option6 = 6,
			Option7 = 7,
			Option8 = 8,
			Option9 = 9,
			Option10 = 10,
			Option11 = 11,
			Option12 = 12,
			Option13 = 13,
			Option14 = 14,
			Option15 = 15,
			Option16 = 16,
			Option17 = 17,
			Option18 = 18,
			Option4096 = 4096,
			Option4097 = 4097,
			Option4098 = 4098,
			Option4099 = 4099,
			Option8192 = 8192,
			Option8193 = 8193,
		}
		#endregion
	}
}
