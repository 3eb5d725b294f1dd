using System;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;

namespace PelreBex
{
	/// <summary>
	/// Helper class for Remote Access Services.
	/// </summary>
	public class IsRAS
	{
		private const string ClassName = "IsRAS";
		private const int MaxBufferSize = 4096;

		private string duration;
		private string entryName;
		private string[] entries;
		private double bytesTransmitted;
		private double bytesReceived;

		private bool connected;
		private IntPtr connectionHandle = IntPtr.Zero;

		#region External Methods
		[DllImport("Rasapi32.dll", SetLastError=true)]
		internal static extern int RasEnumConnectionsA(
					ref RASCONN lprasconn,			// buffer to receive connections data
					ref int lpcb,					// size in bytes of buffer
					ref int lpcConnections			// number of connections written to buffer
				);

		[DllImport("rasapi32.dll", SetLastError=true, CharSet = CharSet.Auto)]
		private static extern uint RasEnumConnections(
					[In, Out] RASCONN[] lprasconn,	// buffer to receive connections data
					[In, Out] ref int lpcb,			// size in bytes of buffer
					out int lpcConnections			// number of connections written to buffer
				);

		[DllImport("Rasapi32.dll", SetLastError=true)]
		internal static extern int RasEnumConnectionsA(
					[In, Out] RASCONN[] lprasconn,	// buffer to receive connections data
					[In, Out] ref int lpcb,			// size in bytes of buffer
					out int lpcConnections			// number of connections written to buffer
				);

		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		internal static extern uint RasGetConnectionStatistics(
					IntPtr hRasConn,				// handle to the RAS connection
					[In, Out] RASSTATS lpStatistics	// buffer to receive statistics
				);
		 
		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		public static extern uint RasHangUp(IntPtr hrasconn);

		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		public static extern int RasDial(
					IntPtr dummy,			// not used, must be 0.
					string lpszPhonebook,	// address of full path and file name of phone-book file
					ref RASDIALPARAMS lpRasDialParams, // address of calling parameters
					int dwNotifierType,		// type of notification to use
					IntPtr lpvNotifier,		// address of notification object or callback
					ref IntPtr lphRasConn	// address of connection handle
				);

		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		public static extern uint RasEnumEntries(
					string reserved,				// reserved, must be NULL
					string lpszPhonebook,			// full path and file name of phone book file
					[In, Out] RASENTRYNAME[] lprasentryname,			// buffer to receive phone book entries
					ref int lpcb,					// size in bytes of buffer
					out int lpcEntries				// number of entries written to the buffer
				);

		[DllImport("wininet.dll", CharSet=CharSet.Auto)]
		public static extern int InternetDial(
					IntPtr hwnd,					// Parent window handle
					[In] string lpszConnectoid,	// Name of Connectoid (as registed under Control Panel/Network),
												// pass NULL or empty string to initiate a connection dialog
					uint dwFlags,					// Options for Dialing
					ref int lpdwConnection,		// Handle to the dialed connection, callers responsibility to close the handle when done
					uint dwReserved				// Reserved, must be 0
				);

		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		public static extern uint RasGetErrorString(
					uint uErrorValue,			// error value
					StringBuilder lpszErrorString,	// buffer that receives error string
					[In] int cBufSize				// size, in characters, of error string buffer
					);

		[DllImport("RASAPI32", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern int RasGetConnectStatus(
					IntPtr rasPtr,					// handle of connection to verify
					ref RasConnectStatus rasconnstat		// status structure receives status
				);

		[DllImport("user32", CharSet=CharSet.Ansi)]
		private static extern int FormatMessage(
					int dwFlags,					// formatting options
					IntPtr lpSource,				// location of message definition
					int dwMessageID,				// message identifier
					int dwLanguageID,				// language identifier
					StringBuilder lpBuffer,			// message buffer
					int nSize,						// maximum size of message (TCHARS)
					int Arguments					// address of array of message inserts
				);
		#endregion

		#region External Structures
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		internal struct RasIdPair
		{
			private int First;
			private int Second;
		}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct GUID
		{
			public uint Data1;
			public ushort Data2;
			public ushort Data3;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
			public byte[] Data4;
		}

		/// <summary>
		/// Pack=4 and the fixed string lengths set the marshalled size reported in dwSize, so any
		/// change to fields or packing changes what the API receives.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=4, CharSet=CharSet.Auto)]
		public struct RASCONN
		{
			public int dwSize;
			public IntPtr hrasconn;
			/// <summary>
			/// Each SizeConst includes room for the terminating character.
			/// </summary>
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
		
		[StructLayout(LayoutKind.Sequential, Pack=4, CharSet=CharSet.Auto)]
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

			/// <summary>
			/// RASSTATS is a class, so it is passed by reference and filled in place. The
			/// constructor sets dwSize, which the statistics call requires.
			/// </summary>
			public RASSTATS()
			{
				dwSize = Marshal.SizeOf(typeof(RASSTATS));
			}
		}
		#endregion

		#region External Constants
		internal enum RasConstants : int
		{
			BufferLengthSmall=0x010,
			BufferLengthMedium=0x080,
			LowNibbleMask=0x00F,
			ValueTwentyOne=0x015,
			ValueTwoFiftySix=0x100,
			BufferLengthAlt=0x080,
			BufferLengthAltTwo=0x080,
			ValueFourThousandNinetySix=0x1000,
			ValueEightThousandNineTwo=0x2000,
			ValueMagic=0xCCCD,
			ValueTen=0xA,
			ValueThirtyTwo=0x20,
			TimeoutShort=200,
			TimeoutShortAlt=200,
			TimeoutShortAltTwo=200,
			ValueOneThousandTwentyFour=1024,
			ValueTwoFiftySixAlt=256,
			ValueTwoFiftySixAltTwo=256,
			ValueTwoFiftySixAltThree=256,
			LowNibbleMaskAlt=15,
			None=0,
			ValueEight=8,
			ValueSixHundred=600,
			NoConnectionError=603,
			ActiveConnectionError=632
		}

		private enum RasState
		{
			StateZero=0,
			StateOne=1,
			StateTwo=2,
			StateThree=3,
			StateFour=4,
			StateFive=5,
			StateSix=6,
			StateSeven=7,
			StateEight=8,
			StateNine=9,
			StateTen=10,
			StateEleven=11,
			StateTwelve=12,
			StateThirteen=13,
			StateFourteen=14,
			StateFifteen=15,
			StateSixteen=16,
			StateSeventeen=17,
			StateEighteen=18,
			StateFlagA=4096,
			StateFlagB=4097,
			StateFlagC=4098,
			StateFlagD=4099,
			StateFlagE=8192,
			StateFlagF=8193
		}
		#endregion

		/// <summary>
		/// This is the status result that Disconnect treats as a connection that no longer exists.
		/// </summary>
		private int errorInvalidHandle = 6;

		#region Structures
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		internal struct RasConnectStatus
		{
			public int Size;
			public int State;
			public int Error;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=17)]
			public string DeviceType;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=129)]
			public string DeviceName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=129)]
			public string PhoneNumber;
		}
		#endregion

		#region Constructors
		public IsRAS()
		{}
		#endregion

		#region Public Methods
		/// <summary>
		/// Load RAS entries/phonebook.
		/// </summary>
		public void LoadEntries()
		{
			int count = 1, entrySize, bufferSize; RASENTRYNAME[] names;
			entrySize = Marshal.SizeOf(typeof(RASENTRYNAME));
			// The first pass uses room for one entry. A second pass runs only when more than one
			// entry is reported, reusing the size written back in bufferSize.
			bufferSize = count * entrySize; names = new RASENTRYNAME[count];
			names[0].dwSize = entrySize;
			RasEnumEntries(null, null, names, ref bufferSize, out count);
			if (count > 1)
			{
				names = new RASENTRYNAME[count];
				for (int i = 0; i < names.Length; i++)
					names[i].dwSize = entrySize;
				RasEnumEntries(null, null, names, ref bufferSize, out count);
			}
			// The array length follows count, capped at the buffer size. With zero entries it is
			// empty.
			entries = new string[Math.Min(count, names.Length)];
			if (count > 0)
				for (int m = 0; m < entries.Length; m++)
					entries[m] = names[m].szEntryName;
		}

		public RASCONN[] GetActiveConnections()
		{
			RASCONN[] first = new RASCONN[1], result;
			int bufferSize, count;
			uint ret;

			result = first;
			first[0].dwSize = Marshal.SizeOf(typeof(RASCONN));
			bufferSize = first[0].dwSize;
			// The first call probes with room for one entry. When there are more connections, the
			// required size comes back in bufferSize.
			ret = RasEnumConnections(first, ref bufferSize, out count);

			if (ret == (uint)RasConstants.ActiveConnectionError)
				throw(new Exception(StringResources.GetString(48657)));

			// On NoConnectionError with a nonzero size, the array is sized from the bytes asked
			// for, e.g. 3 entries' worth of bytes gives 3 elements.
			if (ret == (uint)RasConstants.NoConnectionError && bufferSize != 0)
			{
				result = new RASCONN[bufferSize / Marshal.SizeOf(typeof(RASCONN))];
				// Copying the probed element carries its dwSize into slot 0, which the API reads
				// to check the structure version.
				result[0] = first[0];
				ret = RasEnumConnections(result, ref bufferSize, out count);
			}

			if (ret != (uint)RasConstants.None)
				throw(new Exception(StringResources.GetString(47436) + ret.ToString()));

			// Guards the loops in callers, which walk the whole array and trust every element to
			// be filled.
			if (count > result.Length)
				throw(new Exception("RasEnumConnections reported more connections than structure array was allocated for."));

			// When count is 0 the one-element probe array is swapped for an empty one, so callers
			// never see a blank RASCONN.
			if (count == 0)
				result = new RASCONN[0];
			return(result);
		}
		
		public void LoadConnections()
		{
			RASCONN connection; RASSTATS stats;
			int bufferSize, count, hours, minutes, seconds;

			// Set up front and cleared on every early exit, so the properties below only expose
			// values from a successful read.
			connected = true;

			// uninitialized structure will cause error; must set size
			connection = new RASCONN();
			connection.dwSize = Marshal.SizeOf(typeof(RASCONN));
			connection.hrasconn = IntPtr.Zero;
			count = 0;
			bufferSize = Marshal.SizeOf(typeof(RASCONN));
			RASCONN[] connections = new RASCONN[] { connection };
			uint ret = RasEnumConnections(connections, ref bufferSize, out count);
			// With two or more active connections one structure is too small (603); the call is
			// repeated with room for all of them, and the first is examined.
			if (ret == 603 && bufferSize >= connection.dwSize)
			{
				connections = new RASCONN[bufferSize / connection.dwSize];
				connections[0].dwSize = connection.dwSize;
				ret = RasEnumConnections(connections, ref bufferSize, out count);
			}
			if (ret != 0)
			{
				connected = false;
				return;
			}
			connection = connections[0];

			if (count > 0)
			{
				stats = new RASSTATS();
				// Stored so that Disconnect(bool) later hangs up this same connection.
				connectionHandle = connection.hrasconn;
				RasGetConnectionStatistics(connection.hrasconn, stats);
				entryName = connection.szEntryName;
				// Duration arrives in milliseconds. For example, 3,725,000 ms gives 3725 s, which
				// is 1 h, then 62 - 60 = 2 m, then 3725 - 120 - 3600 = 5 s, shown as "1h 2m 5s".
				hours = stats.dwConnectDuration / 1000 / 3600;
				minutes = stats.dwConnectDuration / 1000 / 60 - (hours * 60);
				seconds = (stats.dwConnectDuration / 1000) - (minutes * 60) - (hours * 60 * 60);
				duration = hours.ToString() + "h " + minutes.ToString() + "m " + seconds.ToString() + "s";

				// Both counters are 32-bit ints widened to double, so the values keep any sign
				// they arrive with.
				bytesTransmitted = stats.dwBytesXmited;
				bytesReceived = stats.dwBytesRcved; 
			}
			else
				connected = false;
		}
		#endregion

		#region Properties and Connection Methods
		public string Duration
		{
			// When not connected these properties return an empty string or 0 instead of stale
			// values from an earlier read.
			get {return(connected ? duration : "");}
		}

		public string[] Entries
		{
			get {return(entries);}
		}
		
		public double BytesTransmitted
		{
			get {return(connected ? bytesTransmitted : 0);}
		}

		public double BytesReceived
		{
			get {return(connected ? bytesReceived : 0);}
		}

		public string ConnectionName
		{
			get {return(connected ? entryName : "");}
		}

		public bool IsConnected
		{
			get {return(connected);}
		}

		/// <summary>
		/// Find connection by name.
		/// </summary>
		/// <param name="connectionName">Name of the connection to search for (case-insensitive).</param>
		/// <param name="connection">Connection found.</param>
		/// <returns>True if a connection was found, otherwise false.</returns>
		public bool FindConnection(string connectionName, ref RASCONN connection)
		{
			RASCONN current; int index;

			try
			{
				RASCONN[] active = GetActiveConnections();
				if (active == null)
					return(false);

				for (index=0;index<active.Length;index++)
				{
					current = active[index];
					// The comparison is case-insensitive under the current culture, and the first
					// match wins.
					if (current.szEntryName.Equals(connectionName,
							StringComparison.CurrentCultureIgnoreCase))
					{
						connection = current; return(true);
					}
				}
			}
			catch (System.Exception err)
			{
				ExceptionLogger.Log(err, 5, "IsRAS.FindConnection()");
			}
			return(false);
		}

		public int DialUnattended(string connection, string userName,
				string password, string domain, ref string errorMsg)
		{
			RASDIALPARAMS dialParams = new RASDIALPARAMS(); IntPtr notifier; int result;

			notifier = IntPtr.Zero;

			// uninitialized structure will cause error; must set size
			dialParams = new RASDIALPARAMS();
			dialParams.dwSize = Marshal.SizeOf(typeof(RASDIALPARAMS));
			dialParams.szEntryName = connection;
			dialParams.szDomain = domain;
			dialParams.szPassword = password;
			dialParams.szPhoneNumber = string.Empty;
			dialParams.szCallbackNumber = string.Empty;
			dialParams.szUserName = userName;

			notifier = IntPtr.Zero;
			// RasDial needs a null handle to start a new connection.
			connectionHandle = IntPtr.Zero;
			// A null notifier makes RasDial block until the dial ends. The handle is written into
			// connectionHandle so Disconnect(bool) can use it.
			result = RasDial(IntPtr.Zero, null, ref dialParams, -1, notifier, ref connectionHandle);

			if (result != 0)
			{
				errorMsg = GetErrorMessage((uint)result);
				if (connectionHandle != IntPtr.Zero)
				{
					RasHangUp(connectionHandle);
					connectionHandle = IntPtr.Zero;
				}
			}
			return(result);
		}

		public int DialAttended(string connection)
		{
			int dialConnection = 0;
			// The InternetDial option value is taken from this enum member as it stands.
			uint flags = (uint) IsRAS.RasState.StateOne;
			return((int)InternetDial(IntPtr.Zero, connection, flags, ref dialConnection, 0));
		}

		public void DisconnectAll(bool wait)
		{
			int index; RASCONN connectionInfo;
			// GetActiveConnections throws on API errors instead of returning null, so an exception
			// here reaches the caller.
			RASCONN[] active = GetActiveConnections();

			if (active == null)
				return;

			for (index=0;index<active.Length;index++)
			{
				connectionInfo = active[index];
				Disconnect(connectionInfo.hrasconn, wait);
			}
		}

		public void Disconnect(bool wait)
		{
			Disconnect(connectionHandle, wait);
		}

		public void Disconnect(string connectionName, bool wait)
		{
			RASCONN connection;

			connection = new RASCONN();
			if (FindConnection(connectionName, ref connection))
				Disconnect(connection.hrasconn, wait);
		}

		public void Disconnect(IntPtr handle, bool wait)
		{
			int result, timeout; RasConnectStatus status;

			status = new RasConnectStatus();
			status.Size = Marshal.SizeOf(typeof(RasConnectStatus));
			// The status is checked before hanging up. An invalid handle means the connection is
			// already gone, so nothing is hung up.
			result = RasGetConnectStatus(handle, ref status);
			timeout = 20000;
			if (result == errorInvalidHandle)
				return;

			RasHangUp(handle);
			try
			{
				int waited = 0;
				int interval = 1000;
				// With wait set, polling runs every 1000 ms until the handle reports invalid or
				// 20000 ms pass, which is at most 20 checks. Without wait the method returns right
				// after RasHangUp.
				while (wait && result != errorInvalidHandle && waited < timeout)
				{
					waited += interval;
					Thread.Sleep(interval);
					// Size is set again before every status call because the API checks it each
					// time.
					status.Size = Marshal.SizeOf(typeof(RasConnectStatus));
					result = RasGetConnectStatus(handle, ref status);
				}
			} catch {}
		}
		#endregion
		#region Private Methods
		internal static string GetErrorMessage(uint errorCode)
		{
			string message = "";
			try
			{
				StringBuilder buffer = new StringBuilder(512);
				// A nonzero return means no text was produced. Throwing sends it to the catch,
				// which puts the numeric code in the message.
				if (RasGetErrorString(errorCode, buffer, buffer.Capacity) > 0)
				{
					throw(new Exception("format error"));
				}

				message = buffer.ToString();
			}
			catch (System.Exception err)
			{
				// The method never throws. On failure it returns the code together with the
				// exception text.
				message = "(format message failure: " + errorCode.ToString() + ") " + err.ToString();
			}
			return(message);
		}
		#endregion

		#region IsDialParams	*****************************************************
		public class IsDialParams
		{
			public string name;
			public string user;
			public string password;
			public string domain;

			public override string ToString()
			{
				return(this.name);
			}
		}
		#endregion
	}
}
