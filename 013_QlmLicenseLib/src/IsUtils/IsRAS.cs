/*
 * Wraps the Windows RAS dial-up API and WinINet dialing so callers can list phonebook entries,
 * find and read the active connection, dial and hang up through P/Invoke. Buffers passed to RAS
 * carry their own byte size in dwSize, and enumerations use a grow-and-retry pattern when the
 * first one-element buffer is too small. The connectionHandle field is shared state:
 * DialUnattended sets it, LoadConnections overwrites it with the first active connection, and
 * Disconnect(bool) hangs it up. LoadConnections must run before Duration, BytesTransmitted,
 * BytesReceived or ConnectionName return anything but empty values, and LoadEntries fills Entries.
 */
namespace IsUtils
{
    using System;    
    using System.Text;
    using System.Runtime.InteropServices;
    using System.Threading;

    public class IsRAS
    {
        private const string cls = nameof(IsRAS);
        private const int messageBufferSize = 4096;
        private string duration;
        private string entryName;
        private string[] entries;
        private double bytesTransmitted;
        private double bytesReceived;
        private bool connected;
        private IntPtr connectionHandle;

        [DllImport("Rasapi32.dll", SetLastError = true)]
        internal static extern int RasEnumConnectionsA(ref RASCONN lprasconn, ref int lpcb, ref int lpcConnections);

        [DllImport("rasapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RasEnumConnections([In, Out] RASCONN[] lprasconn, [In, Out] ref int lpcb, out int lpcConnections);

        [DllImport("Rasapi32.dll", SetLastError = true)]
        internal static extern int RasEnumConnectionsA([In, Out] RASCONN[] lprasconn, [In, Out] ref int lpcb, out int lpcConnections);

        [DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
        internal static extern uint RasGetConnectionStatistics(IntPtr hRasConn, [In, Out] RASSTATS lpStatistics);

        [DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
        public static extern uint RasHangUp(IntPtr hrasconn);

        [DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
        public static extern int RasDial(IntPtr dummy, string lpszPhonebook, ref RASDIALPARAMS lpRasDialParams, int dwNotifierType, IntPtr lpvNotifier, ref IntPtr lphRasConn);

        [DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
        public static extern uint RasEnumEntries(string reserved, string lpszPhonebook, [In, Out] RASENTRYNAME[] lprasentryname, ref int lpcb, out int lpcEntries);

        [DllImport("wininet.dll", CharSet = CharSet.Auto)]
        public static extern int InternetDial(IntPtr hwnd, [In] string lpszConnectoid, uint dwFlags, ref int lpdwConnection, uint dwReserved);

        [DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
        public static extern uint RasGetErrorString(uint uErrorValue, StringBuilder lpszErrorString, [In] int cBufSize);

        [DllImport("RASAPI32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int RasGetConnectStatus(IntPtr hrasconn, ref ConnectionStatus lpRasConStatus);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern int FormatMessageA(int PIntDwFlags, IntPtr PIntLpSource, int PIntDwMessageId, int PIntDwLanguageId, StringBuilder PStringLpBuffer, int PIntNSize, int PIntVaListArguments);

        /// <summary>
        /// Status value that Disconnect treats as meaning the handle no longer refers to a live
        /// connection, both for the early return and for ending the wait loop.
        /// </summary>
        private int invalidHandleError = 6;

        public IsRAS() { }

        /// <summary>
        /// Fills entries with the names of phonebook entries. It probes with a one-element buffer
        /// first, and RAS reports the real entry count in expected and the needed byte count in
        /// size.
        /// </summary>
        public void LoadEntries()
        {
            int count = 0, size = 0;
            RASENTRYNAME[] names = null;
            int expected = 1;

            // Get the size of the structure
            count = Marshal.SizeOf(typeof(RASENTRYNAME));
            // With expected = 1 the buffer size is just one structure, so the first call succeeds
            // only when there are zero or one entries.
            size = expected * count;

            names = new RASENTRYNAME[expected];
            names[0].dwSize = count;
            RasEnumEntries(null, null, names, ref size, out expected);

            // IF we have multiple entries, then call again with the return size
            if (expected > 1)
            {
                // The second call reuses size as written back by the first call, so the buffer
                // must hold exactly expected structures, each with dwSize set or RAS rejects it.
                names = new RASENTRYNAME[expected];
                for (int i = 0; i < names.Length; ++i)
                    names[i].dwSize = count;

                RasEnumEntries(null, null, names, ref size, out expected);
            }

            // names always has at least one element, so with zero entries Entries ends up holding
            // a single null element rather than being empty.
            entries = new string[names.Length];
            if (expected > 0)
            {
                for (int index = 0; index < names.Length; ++index)
                    entries[index] = names[index].szEntryName;
            }
        }

        /// <summary>
        /// Returns every active RAS connection. It probes with one element, reallocates from the
        /// byte count RAS writes into cb, then enumerates again.
        /// </summary>
        public RASCONN[] GetActiveConnections()
        {
            //allocate space to hold struct
            RASCONN[] rasConn = new RASCONN[1];
            RASCONN[] raApp = null;

            int cb = 0, connections = 0;
            uint retVal = 0;

            raApp = rasConn;

            //set the dwSize for the size of the rascon struct
            rasConn[0].dwSize = Marshal.SizeOf(typeof(RASCONN));
            // cb starts as the size of one structure, so with two or more connections the first
            // call reports that more room is needed and rewrites cb.
            cb = rasConn[0].dwSize;

            //Ascertain amount of space required to hold connections.
            //RAS returns an array
            retVal = RasEnumConnections(rasConn, ref cb, out connections);

            // 632 is reported here as a structure-size mismatch between this RASCONN layout and
            // what rasapi32 expects.
            if (retVal == 632)
                throw new Exception("Invalid RAS connection structure size.");

            //Allocate an array to hold returned connections
            if (retVal == 603)   //The size used was not big enough; reallocate it
            {
                if (cb != 0)
                {
                    raApp = new RASCONN[cb / Marshal.SizeOf(typeof(RASCONN))];
                    // Copying the first element carries its dwSize across. RAS reads the version
                    // size from the first element only.
                    raApp[0] = rasConn[0];

                    //Redo the enumeration
                    retVal = RasEnumConnections(raApp, ref cb, out connections);
                }
            }

            if (retVal != 0)
            {
                throw new Exception(string.Concat("Failed to ascertain active RAS connections.", retVal.ToString()));
            }

            // Guards against RAS reporting more connections than the buffer holds, which would
            // leave the caller reading past the filled entries.
            if (connections > raApp.Length)
                throw new Exception("RMD Api error: invalid number of connections allocated.");

            // if we have no connections then we need to return an empty array
            if (connections == 0)
            {
                // The one-element probe buffer is never returned when nothing is connected, so
                // callers can rely on Length being the connection count.
                raApp = new RASCONN[0];
            }

            return raApp;
        }

        /// <summary>
        /// Reads the first active connection into the instance fields and sets connected. Any
        /// failure or the absence of a connection leaves connected false, which hides the stored
        /// values behind the properties.
        /// </summary>
        public void LoadConnections()
        {
            RASCONN recent = new RASCONN();
            int count = 0, size = 0, hours = 0, minutes = 0, seconds = 0;
            connected = true;

            recent.dwSize = Marshal.SizeOf(typeof(RASCONN));
            recent.hrasconn = IntPtr.Zero;
            count = Marshal.SizeOf(typeof(RASCONN));

            RASCONN[] recents = new RASCONN[] { recent };
            // Only a one-element buffer is offered, so any nonzero return, including the too-small
            // result seen with several connections, is treated as not connected.
            if (RasEnumConnections(recents, ref count, out size) != 0)
            {
                connected = false;
                return;
            }
            recent = recents[0];

            if (size > 0)
            {
                RASSTATS stats = new RASSTATS();

                // This replaces whatever handle DialUnattended stored, so a later Disconnect(bool)
                // hangs up this connection.
                this.connectionHandle = recent.hrasconn;
                RasGetConnectionStatistics(recent.hrasconn, stats);
                entryName = recent.szEntryName;
                // The duration is in milliseconds and is split into whole hours, minutes and
                // seconds. For 3,725,000 ms: hours = 1, minutes = 62 - 60 = 2, seconds = 3725 -
                // 120 - 3600 = 5, giving "1 h 2 m 5 s.".
                hours = stats.dwConnectDuration / 1000 / 3600;
                minutes = (stats.dwConnectDuration / 1000 / 60) - (hours * 60);
                seconds = (stats.dwConnectDuration / 1000) - (minutes * 60) - (hours * 3600);
                duration = string.Concat(hours, " h ", minutes, " m ",  seconds, " s.");
                bytesTransmitted = stats.dwBytesXmited;
                bytesReceived = stats.dwBytesRcved;
                return;
            }

            connected = false;
        }
        /// <summary>
        /// Each getter checks connected, so stale values from an earlier successful LoadConnections
        /// are not exposed after a failed one.
        /// </summary>
        public string Duration { get { return (!connected) ? "" : duration; } }
        public string[] Entries { get { return entries; } }
        public double BytesTransmitted { get { return (!connected) ? 0.0 : bytesTransmitted; } }
        public double BytesReceived { get { return (!connected) ? 0.0 : bytesReceived; } }
        public string ConnectionName { get { return (!connected) ? "" : entryName; } }
        public bool IsConnected { get { return connected; } }
        /// <summary>
        /// Looks up an active connection by entry name with a case-insensitive compare and copies
        /// the first match into connection. Enumeration errors are logged through ErrorLogger.woa
        /// and reported as false instead of being thrown.
        /// </summary>
        public bool FindConnection(string connectionName, ref RASCONN connection)
        {
            try
            {
                RASCONN[] racons = GetActiveConnections();

                if (racons != null)
                {
                    foreach (RASCONN conn in racons)
                    {
                        if (string.Compare(conn.szEntryName, connectionName, true) == 0)
                        {
                            connection = conn;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.woa(ex, 5, "System network connections not visible");
            }
            return false;
        }
        /// <summary>
        /// Dials a phonebook entry with the given credentials and returns the RAS result, 0 on
        /// success. With no notifier pointer, RasDial runs synchronously and stores the new handle
        /// in connectionHandle.
        /// </summary>
        public int DialUnattended(string connection, string userName, string password, string domain, ref string errorMsg)
        {
            IntPtr ptr = IntPtr.Zero;
            int retVal = 0;

            RASDIALPARAMS dialParams = new RASDIALPARAMS();
            dialParams.szEntryName = connection;
            // Empty phone and callback numbers leave the phonebook entry's own settings in effect.
            dialParams.szPhoneNumber = string.Empty;
            dialParams.szUserName = userName;
            dialParams.szCallbackNumber = string.Empty;
            dialParams.szPassword = password;
            dialParams.szDomain = domain;

            dialParams.dwSize = Marshal.SizeOf(typeof(RASDIALPARAMS));
            retVal = RasDial(IntPtr.Zero, null, ref dialParams, -1, ptr, ref connectionHandle);

            if (retVal != 0)
            {
                errorMsg = GetErrorMessage((uint)retVal);
                // RasDial can hand back a handle even when dialing fails, and that handle must be
                // hung up to release the port. Zeroing it keeps a later Disconnect(bool) from
                // reusing it.
                if (connectionHandle != IntPtr.Zero)
                {
                    RasHangUp(connectionHandle);
                    connectionHandle = IntPtr.Zero;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Dials through WinINet and returns its result code. The connection identifier written
        /// into result is discarded.
        /// </summary>
        public int DialAttended(string connection)
        {
            int result = 0;
            uint flags = 0x2000;
            return InternetDial(IntPtr.Zero, connection, flags, ref result, 0);
        }
        /// <summary>
        /// Hangs up each connection returned by GetActiveConnections one at a time, so with wait
        /// set each one may take up to the full timeout of Disconnect(IntPtr, bool).
        /// </summary>
        public void DisconnectAll(bool wait)
        {
            RASCONN con = new RASCONN();

            RASCONN[] cons = GetActiveConnections();
            if (cons != null)
            {
                foreach (RASCONN con2 in cons)
                {
                    con = con2;
                    Disconnect(con.hrasconn, wait);
                }
            }
        }
        /// <summary>
        /// Hangs up the handle held in connectionHandle, which is set by DialUnattended or
        /// LoadConnections.
        /// </summary>
        public void Disconnect(bool wait)
        {
            Disconnect(this.connectionHandle, wait);
        }
        /// <summary>
        /// Disconnects the active connection whose entry name matches case-insensitively. If none
        /// matches, nothing happens.
        /// </summary>
        public void Disconnect(string connectionName, bool wait)
        {
            RASCONN Conn = new RASCONN();
            int IntReturnCode = 0;
            if (FindConnection(connectionName, ref Conn))
            {
                IntReturnCode = 0;
            }
            else
            {
                IntReturnCode = 1;
            }

            if (IntReturnCode == 0)
            {
                Disconnect(Conn.hrasconn, wait);
            }
        }
        /// <summary>
        /// Hangs up a RAS handle. When wait is true, it polls the status once a second until the
        /// handle reads as invalid or 20 seconds have passed, so the port is released before the
        /// method returns.
        /// </summary>
        public void Disconnect(IntPtr handle, bool wait)
        {
            int count = 1000, indx = 0, rasStatus = 0;
            ConnectionStatus cons = new ConnectionStatus();

            const int timeout = 20000;

            cons.Size = Marshal.SizeOf(typeof(ConnectionStatus));
            rasStatus = RasGetConnectStatus(handle, ref cons);
            // A handle that already reads as invalid is not hung up again.
            if (rasStatus == invalidHandleError)
            {
                return;
            }

            RasHangUp(handle);

            try
            {
                if (wait)
                {
                    // indx grows by 1000 each pass, so at most 20 polls run before giving up even
                    // if the connection never goes away.
                    while ((rasStatus != invalidHandleError) && (indx < timeout))
                    {
                        indx += count;
                        Thread.Sleep(count);

                        // RAS overwrites the structure on each call, so Size is set again before
                        // every status query.
                        cons.Size = Marshal.SizeOf(typeof(ConnectionStatus));
                        rasStatus = RasGetConnectStatus(handle, ref cons);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Holds the name and credentials for a dial entry. ToString returns only the name, so
        /// displaying the object never shows the password.
        /// </summary>
        public class IsDialParams
        {
            public string name;
            public string user;
            public string password;
            public string domain;
            public override string ToString ()
            {
                return this.name;
            }
        }
        /// <summary>
        /// A class rather than a struct, so passing it to RasGetConnectionStatistics sends a
        /// pointer and the [In, Out] marshaling copies the counters back into this instance.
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

            // Initializes a new instance of the <see cref="RASSTATS" /> class.
            public RASSTATS()
            {
                // RAS checks dwSize against the structure size it expects, so every new instance
                // is ready to pass without further setup.
                dwSize = Marshal.SizeOf(typeof(RASSTATS));
            }
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct GUID
        {
            public uint Data1;
            public ushort Data2;
            public ushort Data3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Data4;
        }
        /// <summary>
        /// Layout of the active-connection record RAS fills in. The ByValTStr sizes include room
        /// for the terminating null, and Pack = 4 with CharSet.Auto must match the native layout,
        /// or enumeration fails on size checks.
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
        /// <summary>
        /// Parameters for RasDial. dwSize is set from Marshal.SizeOf before each call, so the field
        /// layout and string lengths here decide which structure version RAS sees.
        /// </summary>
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
        /// <summary>
        /// One phonebook entry as returned by RasEnumEntries. LoadEntries reads only szEntryName.
        /// </summary>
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
        /// <summary>
        /// Mixed RAS limits, flags and codes. BufferTooSmallError and NotConnectedError carry the
        /// same values that GetActiveConnections compares against as literals.
        /// </summary>
        internal enum RasConnectionFlags
        {
            MaxDeviceNameLength = 16,
            MaxEntryNameLength = 128,
            MaxDeviceTypeLength = 15,
            MaxPhoneNumberLength = 21,
            MaxUserNameLength = 256,
            MaxPasswordLength = 128,
            MaxCallbackNumberLength = 128,
            FlagUseDefaultPhonebook = 4096,
            FlagRemotePhonebook = 8192,
            DefaultFlags = 52429,
            RetryCount = 10,
            DefaultTimeout = 32,
            ShortTimeout = 200,
            MediumTimeout = 200,
            LongTimeout = 200,
            MaxBufferLength = 1024,
            MaxStatusLength = 256,
            MaxSubEntryLength = 256,
            MaxPathLength = 256,
            MaxDomainLength = 15,
            NoError = 0,
            MaxRetries = 8,
            WaitTimeout = 600,
            BufferTooSmallError = 603,
            NotConnectedError = 632,
        }
        /// <summary>
        /// Connection state numbers as they can appear in ConnectionStatus.State. Paused states
        /// start at 4096 and 8192.
        /// </summary>
        private enum RasConnectionState
        {
            OpenPort = 0,
            PortOpened = 1,
            ConnectDevice = 2,
            DeviceConnected = 3,
            AllDevicesConnected = 4,
            Authenticate = 5,
            AuthenticatePending = 6,
            AuthenticateAck = 7,
            Authenticated = 8,
            WaitForCallback = 9,
            CallbackPending = 10,
            Projecting = 11,
            ProjectionComplete = 12,
            Interactive = 13,
            RetryAuthentication = 14,
            CallbackSetByCaller = 15,
            PasswordExpired = 16,
            Connected = 17,
            Disconnected = 18,
            PausedOpenPort = 4096,
            PausedPortOpened = 4097,
            PausedConnectDevice = 4098,
            PausedDeviceConnected = 4099,
            PausedInteractive = 8192,
            PausedRetryAuthentication = 8193,
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct RasReservedBlock
        {
            int reserved1;
            int reserved2;
        }
        /// <summary>
        /// Buffer for RasGetConnectStatus. Disconnect uses only the function's return value and
        /// sets Size before each call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct ConnectionStatus
        {
            public int Size;
            public int State;
            public int ErrorCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
            public string DeviceType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
            public string StatusText;
        }
        /// <summary>
        /// Turns a RAS error code into text. If RasGetErrorString returns nonzero, the lookup is
        /// treated as failed, and the caller gets a string naming the code and the exception.
        /// </summary>
        internal static string GetErrorMessage(uint errorCode)
        {
            string errorString = "";
            try
            {
                // 512 characters is the buffer size passed as cBufSize, and RAS writes the message
                // into it.
                StringBuilder errorBuffer = new StringBuilder(512);

                if (RasGetErrorString(errorCode, errorBuffer, errorBuffer.Capacity) > 0)
                {
                    throw new Exception("FormatMessageA");
                }
                errorString = errorBuffer.ToString();
            }
            catch (Exception ex)
            {
                errorString = string.Format("Format RAS error {0} {1}", errorCode, ex);
            }
            return errorString;
        }
    }
}
