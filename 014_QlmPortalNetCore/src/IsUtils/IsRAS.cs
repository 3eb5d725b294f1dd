/*
 * Wraps the Windows Remote Access Service API and WinINet dialing through P/Invoke to list
 * phonebook entries, enumerate active dial-up connections, read statistics of the first one, dial,
 * and hang up. Enumeration follows a two-pass pattern: pass a one-element array with dwSize set,
 * and if the API reports a too-small buffer, reallocate to the byte count written back and call
 * again. LoadConnections and DialUnattended store a connection handle in _handle, which
 * Disconnect(bool) later hangs up. LoadConnections also fills the cached duration, byte counts and
 * name that the properties expose only while IsConnected is true. Error codes are turned into text
 * by GetErrorMessage.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace IsUtils
{
	/// <summary>
	/// Summary description for IsRAS.
	/// </summary>
	public class IsRAS
	{
		/// <summary>
		/// Plain holder for dial credentials; ToString returns only the name, so anything that
		/// displays or logs it through ToString shows the entry name and not the credentials.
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


		private const string CLASS_NAME = "IsRAS";
		private const int MAX_BUFFER_SIZE = 4096;

		#region unmanaged code
		[DllImport("rasapi32.dll", EntryPoint="RasGetErrorString", 
			 CharSet=CharSet.Auto, SetLastError=false)]
		public static extern uint RasGetErrorString(uint uErrorValue,
			StringBuilder lpszErrorString, [In] int cBufSize);

		[DllImport("rasapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern int  RasGetConnectStatus
			(IntPtr hrasconn,     // connection
			ref ConnectionStatus lprasconnstatus	// status destination
			);

		[DllImport("user32.dll", EntryPoint="FormatMessageA", CharSet=CharSet.Ansi)]
		private static extern int FormatMessage(int dwFlags,IntPtr lpSource,int dwMessageId, int dwLanguageId, StringBuilder lpBuffer, int nSize, int Arguments);


		/// <summary>
		/// Overload taking a single struct by reference; LoadConnections uses it as its first probe
		/// so one connection can be read without an array.
		/// </summary>
		[DllImport("Rasapi32.dll", EntryPoint="RasEnumConnections", CharSet=CharSet.Auto, SetLastError=true)]
		internal static extern int RasEnumConnectionsA
			(ref RASCONN lprasconn,
			ref int lpcb,
			ref int lpcConnections);

		
		[DllImport("rasapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern uint RasEnumConnections 
			([In, Out]RASCONN [] lprasconn,
			[In, Out] ref int cb,
			out int connections);


		/// <summary>
		/// Array overload of the same method name; C# picks between this and the struct overload by
		/// argument type.
		/// </summary>
		[DllImport("Rasapi32.dll", SetLastError=true)]
		internal static extern int RasEnumConnectionsA
			([In, Out]RASCONN [] lprasconn,
			[In, Out]ref int lpcb,
			out int lpcConnections);


		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		internal static extern uint RasGetConnectionStatistics
			(IntPtr hRasConn,
			[In, Out]RASSTATS lpStatistics);

		[DllImport("rasapi32.dll", CharSet=CharSet.Auto)]
		public static extern uint RasHangUp (IntPtr hrasconn);

		[DllImport("rasapi32.dll",CharSet=CharSet.Auto)]
		public static extern int RasDial (IntPtr dummy, string lpszPhonebook,
			ref RASDIALPARAMS lpRasDialParams, int dwNotifierType, 
			IntPtr lpvNotifier, ref IntPtr lphRasConn);

		[DllImport("rasapi32.dll",CharSet=CharSet.Auto)]
		public static extern uint RasEnumEntries (string reserved,
			string lpszPhonebook, [In, Out]RASENTRYNAME [] lprasentryname,
			ref int lpcb, out int lpcEntries);

		[DllImport("wininet.dll", CharSet=CharSet.Auto)]
		public static extern int InternetDial(IntPtr hwnd,[In]string lpszConnectoid,uint dwFlags,
			ref int lpdwConnection,uint dwReserved);
		#endregion


		/// <summary>
		/// Connect time formatted as hours:minutes:seconds by LoadConnections.
		/// </summary>
		private string _duration;
		private string _connectionName;
		private string[] _entries;
		private double _bytesTransmitted;
		private double _bytesReceived;
		private bool _isConnected;
		/// <summary>
		/// Handle of the connection this instance dialed or last examined; written by
		/// DialUnattended and LoadConnections and used by Disconnect(bool).
		/// </summary>
		private IntPtr	_handle;
		/// <summary>
		/// RasGetConnectStatus result that Disconnect treats as the handle no longer referring to a
		/// live connection; both its pre-check and its wait loop stop on it.
		/// </summary>
		private int _errorInvalidHandle = 6;



		#region api structures

		private enum StepKind : int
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
			Extended0 = 4096,
			Extended1 = 4097,
			Extended2 = 4098,
			Extended3 = 4099,
			Wide0 = 8192,
			Wide1 = 8193
		}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			public struct GUID 
		{
			public uint   Data1;
			public ushort Data2;
			public ushort Data3;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
			public byte[]  Data4;
		}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			internal struct HandlePair
		{
			private int first;
			private int second;
		}

		#region ConnectionStatus
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			private struct ConnectionStatus 
		{
			/// <summary>
			/// Must be reset to Marshal.SizeOf before each RasGetConnectStatus call, which
			/// Disconnect does on every poll.
			/// </summary>
			public int Size;
			public int State;
			public int ErrorCode;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=17)]
			public string DeviceType;  
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=129)]
			public string DeviceName;  
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=129)]
			public string DeviceAddress;  
		}

		#endregion

		/// <summary>
		/// contins info about an active connection
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet=CharSet.Auto)]
		public struct RASCONN 
		{
			/// <summary>
			/// Must be set to Marshal.SizeOf(RASCONN) on the first element before enumeration; the
			/// fixed string lengths and Pack = 4 determine that size.
			/// </summary>
			public int dwSize;
			public IntPtr hrasconn;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256+1)]
			public string szEntryName;
			[MarshalAs(UnmanagedType.ByValTStr,  SizeConst = 16 + 1)]
			public string szDeviceType;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128 + 1)]
			public string szDeviceName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szPhonebook;
			public int dwSubEntry;
		}


		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			public class RASSTATS
		{
			/// <summary>
			/// Declared as a class so it passes by reference with [In, Out], and this initializer
			/// sets dwSize on every construction.
			/// </summary>
			public int dwSize = Marshal.SizeOf(typeof(RASSTATS));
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
			/// <summary>
			/// Read by LoadConnections as milliseconds, since it divides by 1000 to get seconds.
			/// </summary>
			public int dwConnectDuration;
		}


		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet=CharSet.Auto)]
			public struct RASDIALPARAMS 
		{
			public int dwSize;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256+1)]
			public string szEntryName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128+1)]
			public string szPhoneNumber;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128+1)]
			public string szCallbackNumber;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256+1)]
			public string szUserName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256+1)]
			public string szPassword;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=15+1)]
			public string szDomain;

		}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			public struct RASENTRYNAME
		{
			public int dwSize;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256+1)]
			public string szEntryName;
			public int dwFlags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260+1)]
			public string szPhonebookPath;
			
		}
		#endregion



		#region api enums
		/// <summary>
		/// Several members share a value (15, 128, 200, 256), so a code cannot be mapped back to
		/// one name; the code compares by casting both sides to int.
		/// </summary>
		internal enum ConnectionCodes : int
		{
			Code16 = 16,
			Code128 = 128,
			Code15 = 15,
			Code21 = 21,
			Code256 = 256,
			Code128Alt = 128,
			Code128Second = 128,
			Code4096 = 4096,
			Code8192 = 8192,
			Code52429 = 52429,
			Code10 = 10,
			Code32 = 32,
			Code200 = 200,
			Code200Second = 200,
			Code200Third = 200,
			Code1024 = 1024,
			Code256Second = 256,
			Code256Third = 256,
			Code256Fourth = 256,
			Code15Second = 15,
			Code0 = 0,
			Code8 = 8,
			Code600 = 600,
			Code603 = 603,
			Code632 = 632,
		}
		#endregion


		public IsRAS()
		{
		
		}

		public void  LoadEntries() 
		{
			// Lists phonebook entry names into _entries, sizing the buffer from a first call with
			// one element.
			int ents, cb, cEntries = 1;   
			RASENTRYNAME[] rasEntryName;
			// Allocate one entry first to get the required RasEnumEntries buffer size and the number of entries back.
			ents = Marshal.SizeOf (typeof(RASENTRYNAME));
			cb = cEntries * ents;
			rasEntryName = new RASENTRYNAME[cEntries];
			rasEntryName[0].dwSize = ents;
			// On this first call cb holds one entry's size; the count written back into cEntries
			// decides whether a second call is needed.
			RasEnumEntries(null, null, rasEntryName, ref cb, out cEntries);
			// With zero or one entry the first array already holds the result; for more, a new
			// array sized to cEntries gets dwSize on every element before the retry with the cb
			// written back.
			if (cEntries > 1)
			{
				rasEntryName = new RASENTRYNAME[cEntries];
				for (int i = 0; i < rasEntryName.Length  ; ++i)
					rasEntryName[i].dwSize = ents;
				RasEnumEntries (null, null, rasEntryName, ref cb, out cEntries);
			}

			// _entries always gets a fresh array of length cEntries, empty when there are none;
			// Entries stays null until this runs.
			this._entries = new string[cEntries];
			if (cEntries > 0)
			{
				for (int i = 0; i < cEntries  ; ++i)
					this._entries[i] = rasEntryName[i].szEntryName;
			}
		}

		/// <summary>
		/// Returns all active connections, an empty array when none exist, and throws on a
		/// structure-size error, any other nonzero result, or a count larger than the array.
		/// </summary>
		public RASCONN[] GetActiveConnections()
		{
			RASCONN[] rasConnections;
			int cEntries, cb ;
			uint dwRet ;
			RASCONN[] arras = new RASCONN[1];
			
			arras[0].dwSize = Marshal.SizeOf(typeof(RASCONN));
			cb = arras[0].dwSize;
			//// Call RasEnumConnections to get active connections.
			dwRet = RasEnumConnections(arras, ref cb, out cEntries);
			rasConnections = arras;  // In case only one active RAS connection.
			if ((int)dwRet == (int)ConnectionCodes.Code632)
				throw new Exception( "RasEnumConnections failed with an invalid structure size");
			// Code603 is treated as a retry request: cb then holds the needed byte count, e.g.
			// three connections give cb = 3 * SizeOf(RASCONN), so the new array has three
			// elements.
			if ((int)dwRet== (int)ConnectionCodes.Code603)
			{
				// Allocate the memory needed for the array of RAS structure(s).
				if(cb!=0)
				{
					rasConnections = new RASCONN[(cb/ Marshal.SizeOf(typeof(RASCONN)))];
					// Copying arras[0] gives the new array's first element the required dwSize.
					rasConnections[0 ] = arras[0 ];
					// Call EnumRasConnections again with the correct buffer size.
					dwRet = RasEnumConnections (rasConnections, ref cb, out  cEntries);
				}
			} 
			if (dwRet !=0)
				throw new Exception( "EnumRasConnections failed with error code " + dwRet.ToString()); 
			if (cEntries > rasConnections.Length)
				throw new Exception( "Buffer too small"); 
			// A zero count replaces the probe array, which would otherwise be returned with one
			// empty element.
			if (cEntries == 0)
			{
				// Return an empty array, since there are no active connections.
				rasConnections =new  RASCONN[0];

			}
			return rasConnections;
		} // GetActiveConnections

		/// <summary>
		/// loads the statistics of the active connection
		/// </summary>
		public void  LoadConnections()
		{
			RASCONN connection = new RASCONN();

			int entrySize = 0;
			int connectionSize = 0;
			uint ret = 0;

			// Set true first and cleared on every failure path, so the getters reflect the outcome
			// of this call.
			_isConnected = true;
			connection.dwSize = Marshal.SizeOf(typeof(RASCONN));
			connection.hrasconn = IntPtr.Zero;
			entrySize = Marshal.SizeOf(typeof(RASCONN));

			// Only the first active connection is examined.
			int enumRet = RasEnumConnectionsA(ref connection, ref entrySize, ref connectionSize);
			// When the single-struct probe reports too small a buffer, the array overload gets
			// room for entrySize / dwSize elements and only the first entry is kept.
			if ( enumRet == (int)ConnectionCodes.Code603 && entrySize >= connection.dwSize )
			{
				RASCONN[] all = new RASCONN[entrySize / connection.dwSize];
				all[0].dwSize = connection.dwSize;
				enumRet = (int)RasEnumConnections(all, ref entrySize, out connectionSize);
				if ( enumRet == 0 && connectionSize > 0 )
					connection = all[0];
			}
			if ( enumRet == 0 )
			{
				if ( connectionSize > 0 ) // no error
				{
					RASSTATS stats = new RASSTATS();
					ret = RasGetConnectionStatistics( connection.hrasconn, stats);
					// Example: 3,725,000 ms gives secs 3725, min 62, sec 5, hr 1, then min 2, so
					// _duration becomes "1:2:5" with no zero padding.
					int secs = stats.dwConnectDuration / 1000;
					int min = (secs / 60);
					int sec = secs % 60;
					int hr = min / 60;
					min = min % 60;

					this._bytesTransmitted = stats.dwBytesXmited;
					this._bytesReceived = stats.dwBytesRcved;

					this._duration = hr + ":" + min + ":" + sec ;

					_handle = connection.hrasconn;

					_connectionName = connection.szEntryName;

					return;
				}
				else
				{
					// Cached fields are not cleared here, which is why the getters check
					// _isConnected.
					_isConnected = false;
					return;
				}
			}
			else
			{
				this._isConnected = false;
				return;
			}		

		} // method


		public string Duration
		{
			get
			{
				// Values from an earlier successful call stay in the fields, so they are masked to
				// empty or zero while not connected.
				return	(_isConnected == true)?  this._duration : "";
			}
		}

		public string[] Entries
		{
			get
			{
				return this._entries;
			}
		}

		public double BytesTransmitted
		{
			get
			{
				return	(_isConnected == true)? this._bytesTransmitted : 0;
			}
		}

		public double BytesReceived
		{
			get
			{
				return	(_isConnected == true)? this._bytesReceived : 0;
			}
		}

		public string ConnectionName
		{
			get
			{
				return	(_isConnected == true)? this._connectionName : "";
			}
		}

		public bool IsConnected
		{
			get
			{
				return this._isConnected;
			}
		}

		/// <summary>
		/// search for a specific connection
		/// </summary>
		/// <param name="connectionName">connection to look for</param>
		/// <param name="connection">updates the passeed in variable</param>
		/// <returns>true if found</returns>
		public bool FindConnection(string connectionName, ref RASCONN connection)
		{
			try {
				RASCONN[] arrConnections = GetActiveConnections();
				if (arrConnections != null)
				{
					int j = 0;
					while(j < arrConnections.Length)
					{
						RASCONN conn = arrConnections[j];
						// Names are compared ignoring case; the first match wins and connection is
						// left untouched when none match.
						if (0 == String.Compare(conn.szEntryName, connectionName, true))
						{
							connection = conn;
							return true;
						}
						j++;
					}// while
				}

			} catch (Exception exc) {
				// Any failure of enumeration is logged and turned into a false result instead of
				// being thrown.
				IsApp.WriteException( exc, CLASS_NAME, "FindConnection not possible");
			}

			return false;
		}



		// this method handle dialing. It will use RasDial or InternetDial.

		/// <summary>
		/// this method will dial the internet without displaying any User Interface. This is deal because
		/// you can determine the error.
		/// </summary>
		/// <param name="connection">the connection to call</param>
		public int DialUnattended( string connection, string userName, string password, string domain, ref string errorMsg  )
		{
			IntPtr callback = IntPtr.Zero;
			int status = 0;

			RASDIALPARAMS p = new RASDIALPARAMS();

			//form szEntryName
			p.dwSize = Marshal.SizeOf(typeof(RASDIALPARAMS));
			p.szEntryName = connection;
			p.szPhoneNumber = String.Empty;
			p.szCallbackNumber = String.Empty;
			p.szUserName = userName;
			p.szPassword = password;
			p.szDomain = domain;
			
			callback = IntPtr.Zero; 
			this._handle = IntPtr.Zero;
			// Null phonebook and no notifier, so status is the result of the whole dial; the new
			// handle is written straight into _handle.
			status = RasDial(IntPtr.Zero,null,ref p,-1,callback,ref this._handle); 
			if ( status !=0 )
			{
				errorMsg = GetErrorMessage((uint)status);
				// A failed dial can still leave a handle set, so it is hung up and cleared to keep
				// Disconnect(bool) from acting on it.
				if ( this._handle != IntPtr.Zero )
				{
					RasHangUp(this._handle);
					this._handle = IntPtr.Zero;
				}
			}

			// Zero on success, otherwise the RAS error code whose text is in errorMsg.
			return status;
		}

		public int DialAttended( string connection )
		{
			int nResult = 0;
			uint flags = (uint)1;
			// Returns InternetDial's result; the connection number written to nResult is
			// discarded.
			return InternetDial(IntPtr.Zero,connection,flags,ref nResult,0);
		}

		public void DisconnectAll(bool wait)
		{
			// Exceptions from GetActiveConnections reach the caller; each handle is then
			// disconnected in turn, waiting per connection when wait is true.
			RASCONN[] arrConnections = GetActiveConnections();
			if (arrConnections != null)
			{
				int iLen = arrConnections.Length;
				for(int i=0; i < iLen; i++)
				{
					RASCONN conn = arrConnections[i];
					Disconnect(conn.hrasconn, wait);		
				}
			}
		}// method

		public void Disconnect(bool wait)
		{
			// Uses the handle stored by DialUnattended or LoadConnections; IntPtr.Zero when
			// neither has set one.
			Disconnect(this._handle, wait);		
		}

		public void Disconnect(string connectionName, bool wait)
		{
			RASCONN conn = new RASCONN();
			// Does nothing when no active connection matches the name.
			if ( FindConnection(connectionName, ref conn) )
			{
				Disconnect(conn.hrasconn, wait);		
			}
		}

		public void Disconnect(IntPtr handle, bool wait)
		{
			int rc;
			const int delaySec = 1000;
			const int timeoutSec = 500;



			ConnectionStatus stat = new ConnectionStatus();
			stat.Size = Marshal.SizeOf(typeof(ConnectionStatus));
			// Status is read first; if it already returns the invalid-handle code, no hang-up is
			// attempted.
			rc = RasGetConnectStatus(handle, ref stat);
			if (rc != _errorInvalidHandle)
			{

				RasHangUp(handle);
				// Exceptions raised while waiting are swallowed.
				try
				{
					int currTime = 0;
					// With delaySec 1000 and timeoutSec 500, currTime goes from 0 to 1000 on the
					// first pass, so the loop sleeps one second, polls once and stops.
					while (wait==true && rc != _errorInvalidHandle && currTime < timeoutSec)
					{
						currTime += delaySec; // wait
						System.Threading.Thread.Sleep(delaySec);

						stat.Size = Marshal.SizeOf(typeof(ConnectionStatus));
						rc = RasGetConnectStatus(handle, ref stat);
					}
				}
				catch{}// handle not found
			}
		}


		/// <summary>
		/// A nonzero result from RasGetErrorString or any exception yields a message containing the
		/// numeric code, so callers get a string either way.
		/// </summary>
		internal static string GetErrorMessage(uint errorCode) 
		{
			string ret = "";

			try 
			{
				// 270-character buffer whose capacity is passed as the size.
				StringBuilder Buf = new StringBuilder(270);
				//Build the buffer that will contain the message.

				//do the windows APi call
				if (RasGetErrorString(errorCode, Buf, Buf.Capacity) > 0)
					throw new Exception("RasGetErrorString Failed");

				//create a message string

				ret = Buf.ToString();
			}
			catch(Exception e)
			{
				ret = string.Format("An Exception Occured, Code: {0}, Exception Message= {1}", errorCode, e.Message);
			}

			return ret;
		}



	}
}
