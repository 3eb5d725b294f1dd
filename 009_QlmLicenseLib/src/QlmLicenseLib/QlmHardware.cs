/*
 * Gathers hardware and environment facts about the local machine, mostly through WMI queries on
 * Windows, and turns them into identifiers for binding a license to that machine. Most getters run
 * one query, read properties through GetMoPropertyString, and return an empty string instead of
 * throwing when the platform is not Windows or the query fails. GetUniqueSystemIdentifier1,
 * GetUniqueSystemIdentifierEx3 and GetUniqueCombinedSystemIdentifier call those getters in a fixed
 * order and pass each value through IsValidIdentifier1 or IsValidIdentifier2. These reject known
 * placeholder strings from built-in lists and any value matching the regex patterns set through
 * UniqueSystemIdentifierExceptions. That property and AddInvalidUniqueSystemIdentifiers are the
 * only members that change instance state, so they affect only identifier calls made after them.
 * Further helpers detect virtual machines, Docker, terminal sessions, subnet membership and IP
 * geolocation.
 */
#region __ IMPORTS __

using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Management;
using Microsoft.Win32;
using System.Security.Principal;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Net;
using System.Text.Json.Nodes;

#endregion

namespace QlmLicenseLib
{
    /// <summary>
    /// This class contains utility functions to get information about the local computer
    /// </summary>
    [Serializable]
    [ProgId("Bratelor.QlmHardware")]
    [Guid("81E3115F-9F8C-47C8-9AB6-2DA6F317CF01")]
    [ComVisible(true)]
    public class QlmHardware : IQlmHardware
    {
        #region __ PRIVATE CONSTANTS: __

        /// <summary>
        /// WMI namespace passed explicitly by the searchers that take a scope argument; searchers
        /// built from a query string alone use the library's default namespace instead.
        /// </summary>
        private const string WQL_ROOT_CIMV2 = @"root\CIMV2";

        /// <summary>
        /// Read by every VM detection method, which inspects the Manufacturer and Model properties
        /// of each returned row.
        /// </summary>
        private const string WQL_SELECT_COMPUTER_SYSTEM = "SELECT * FROM Win32_ComputerSystem";

        private const string WQL_SELECT_OPERATING_SYSTEM = "SELECT * FROM Win32_OperatingSystem";

        private const string WQL_MANUFACTURER = "Manufacturer";

        /// <summary>
        /// The vendor markers are lowercase because they are matched with Contains against property
        /// values that have already been passed through ToLower.
        /// </summary>
        private const string WQL_MICROSOFT = "microsoft";

        private const string WQL_VMWARE = "vmware";

        private const string WQL_MODEL = "Model";

        private const string WQL_VIRTUALBOX = "virtualbox";

        private const string WQL_SELECT_PROCESSOR = "Select * FROM WIN32_Processor";

        private const string WQL_PROCESSOR_ID = "ProcessorId";

        /// <summary>
        /// Class name given to ManagementClass by the volume serial methods that enumerate every
        /// logical disk without a WHERE filter.
        /// </summary>
        private const string WQL_LOGICAL_DISK = "Win32_LogicalDisk";

        private const string WQL_COMPUTER_SYSTEM_PRODUCT = "ComputerSystemProduct ";

        private const string WQL_NAME = "Name";

        private const string WQL_VOLUME_SERIAL_NUMBER = "VolumeSerialNumber";

        private const string WQL_MAC_ADDRESS = "MACAddress";

        private const string WQL_SELECT_BIOS = "Select * FROM Win32_BIOS";

        private const string WQL_SERIAL_NUMBER = "SerialNumber";

        private const string WQL_SELECT_BASEBOARD = "Select * FROM Win32_Baseboard";

        /// <summary>
        /// Keeps only adapters whose NetConnectionStatus has a value; GetNetworkAdapters runs this
        /// query, and both MAC address methods walk its rows in the order WMI returns them.
        /// </summary>
        private const string WQL_SELECT_NETWORK_ADAPTER = "select * from Win32_NetworkAdapter where NetConnectionStatus <> null";

        #endregion

        #region __ PRIVATE VARIABLES __

        /// <summary>
        /// Lowercased regex patterns parsed from UniqueSystemIdentifierExceptions. The list is null
        /// until that property receives a non-empty value, and IsNotAnExceptionUniqueIdentifier
        /// skips the pattern check entirely while it is null.
        /// </summary>
        private List<string> exceptionsUniqueSystemIdentifiers;

        /// <summary>
        /// The comma-separated text last assigned to UniqueSystemIdentifierExceptions, handed back
        /// unchanged by its getter.
        /// </summary>
        private string exceptionsUniqueSystemIdentifiersCsv;

        /// <summary>
        /// Prefixes rejected by IsValidIdentifier1, tested with StartsWith against the trimmed,
        /// lowercased identifier. AddInvalidUniqueSystemIdentifiers appends to this list, so its
        /// entries only ever match through that same prefix test.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersStartsWith1 = new List<string>() { "base", "none", "not", "invalid", "to be filled", "type2", "default", "tobefilled" };

        /// <summary>
        /// Substrings rejected by IsValidIdentifier1 through Contains on the lowercased identifier.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersContains1 = new List<string>() { "12345678", "XXXXXXXX", "NULL" };

        /// <summary>
        /// Whole values rejected by IsValidIdentifier1 with a case-insensitive comparison; it
        /// starts empty and nothing shown here adds to it.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersExactMatch1 = new List<string>();


        /// <summary>
        /// Second-stage prefixes, tested by IsValidIdentifier2 only after a value has passed every
        /// first-stage check.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersStartsWith2 = new List<string>() { "n/a", "oemchassisserialnumber", "00000000", "xxxxxxxx" };

        /// <summary>
        /// Second-stage substrings tested with Contains by IsValidIdentifier2.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersContains2 = new List<string>() { "xxxxxxxx", "null", "defaultstring" };

        /// <summary>
        /// Whole values rejected by IsValidIdentifier2; the comparison ignores case, so "OEM" is
        /// rejected just like "oem".
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersExactMatch2 = new List<string>() { "oem", "chassisserialnumber", "serial#", "0" };


        #endregion

        #region __ METHODS: Public __

        /// <summary>
        /// Constructor.
        /// </summary>
        public QlmHardware()
        {
        }

        /// <summary>
        /// Determine if running on VM.
        /// </summary>
        /// <returns>True if running on VM otherwise it returns false.</returns>
        public bool RunningOnVM()
        {
            // Stays false unless one of the four vendor rules below matches some
            // Win32_ComputerSystem row.
            bool retVal = false;

            // WMI is only available on Windows, so other platforms report no VM without attempting
            // a query.
            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                // The query only runs when Get() is called; enumeration of the returned collection
                // then yields one object per computer system row.
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);

                ManagementObjectCollection computerSystemCollection = moSearcher.Get();
                foreach (ManagementObject computerSystem in computerSystemCollection)
                {
                    // GetMoPropertyString returns empty rather than null, so ToLower never sees
                    // null here; lowercasing lets the lowercase markers match mixed-case vendor
                    // strings.
                    string manufacturer = GetMoPropertyString(computerSystem, WQL_MANUFACTURER).ToLower();
                    string model = GetMoPropertyString(computerSystem, WQL_MODEL).ToLower();

                    if (!string.IsNullOrEmpty(manufacturer))
                    {
                        // Hyper-V rule: the manufacturer must contain "microsoft" and the model
                        // must contain "virtual"; a Microsoft manufacturer whose model lacks
                        // "virtual" falls through to the later rules.
                        if ((manufacturer.Contains(WQL_MICROSOFT)) && (model.Contains("virtual")))
                        {
                            retVal = true;
                            break;
                        }

                        // The VMware rule needs only the manufacturer, so any model string is
                        // accepted.
                        if (manufacturer.Contains(WQL_VMWARE))
                        {
                            retVal = true;
                            break;
                        }
                    }

                    // The VirtualBox rule looks at the model alone and therefore still applies
                    // when the manufacturer is empty.
                    if ((!string.IsNullOrEmpty(model)) && (model.Contains(WQL_VIRTUALBOX)))
                    {
                        retVal = true;
                        break;
                    }

                    // Red Hat - KVM
                    if ((!string.IsNullOrEmpty(manufacturer)) && (!string.IsNullOrEmpty(model)) && (manufacturer == "red hat" && model == "kvm"))
                    {
                        // Unlike the other rules this one needs exact equality after lowercasing,
                        // so both strings must be exactly "red hat" and "kvm" with nothing around
                        // them.
                        retVal = true;
                        break;
                    }                    
                }
            }
            catch
            {
            }

            // Any WMI failure lands in the empty catch above, so errors report the same result as
            // a physical machine: false.
            return retVal;
        }

        /// <summary>
        /// Determine if running on VMWare.
        /// </summary>
        /// <returns>True if running on VMWare otherwise it returns false.</returns>
        public bool RunningOnVMWare()
        {
            // Runs the same query as RunningOnVM but applies only its
            // manufacturer-contains-"vmware" rule.
            bool retVal = false;

            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);

                ManagementObjectCollection computerSystemCollection = moSearcher.Get();
                foreach (ManagementObject computerSystem in computerSystemCollection)
                {
                    // Only the manufacturer is read; the model plays no part in this check.
                    string manufacturer = GetMoPropertyString(computerSystem, WQL_MANUFACTURER).ToLower();

                    if (!string.IsNullOrEmpty(manufacturer))
                    {
                        if (manufacturer.Contains(WQL_VMWARE))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }

            }
            catch
            {
            }

            return retVal;

        }

        /// <summary>
        /// Determine if running on Hyper-V.
        /// </summary>
        /// <returns>True if running on Hyper-V otherwise it returns false.</returns>
        public bool RunningOnHyperV()
        {
            // Applies the same Hyper-V rule as RunningOnVM: manufacturer containing "microsoft"
            // together with a model containing "virtual".
            bool retVal = false;

            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);

                ManagementObjectCollection computerSystemCollection = moSearcher.Get();
                foreach (ManagementObject computerSystem in computerSystemCollection)
                {
                    string manufacturer = GetMoPropertyString(computerSystem, WQL_MANUFACTURER).ToLower();
                    // The model is read even when the manufacturer is empty, but it is only
                    // consulted when the manufacturer is present.
                    string model = GetMoPropertyString(computerSystem, WQL_MODEL).ToLower();

                    if (!string.IsNullOrEmpty(manufacturer))
                    {
                        if ((manufacturer.Contains(WQL_MICROSOFT)) && (model.Contains("virtual")))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }

            }
            catch
            {
            }

            return retVal;

        }

        /// <summary>
        /// Determine if running on Virtual Box.
        /// </summary>
        /// <returns>True if running on Virtual Box otherwise it returns false.</returns>
        public bool RunningOnVirtualBox()
        {
            // Applies only the VirtualBox rule from RunningOnVM, which depends on the model string
            // alone.
            bool retVal = false;

            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);

                ManagementObjectCollection computerSystemCollection = moSearcher.Get();
                foreach (ManagementObject computerSystem in computerSystemCollection)
                {
                    string model = GetMoPropertyString(computerSystem, WQL_MODEL).ToLower();

                    if ((!string.IsNullOrEmpty(model)) && (model.Contains(WQL_VIRTUALBOX)))
                    {
                        retVal = true;
                        break;
                    }
                }

            }
            catch
            {
            }

            return retVal;

        }

        /// <summary>
        /// Determine if running on KVM.
        /// </summary>
        /// <returns>True if running on KVM otherwise it returns false.</returns>
        public bool RunningOnKVM()
        {
            // Applies only the exact-match KVM rule from RunningOnVM.
            bool retVal = false;

            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);

                ManagementObjectCollection computerSystemCollection = moSearcher.Get();
                foreach (ManagementObject computerSystem in computerSystemCollection)
                {
                    string manufacturer = GetMoPropertyString(computerSystem, WQL_MANUFACTURER).ToLower();
                    string model = GetMoPropertyString(computerSystem, WQL_MODEL).ToLower();

                    // Red Hat - KVM
                    if ((!string.IsNullOrEmpty(manufacturer)) && (!string.IsNullOrEmpty(model)) && (manufacturer == "red hat" && model == "kvm"))
                    {
                        retVal = true;
                        break;
                    }                    
                }
            }
            catch
            {
            }

            return retVal;
        }


        /// <summary>
        /// Determine if running on a terminal server.
        /// </summary>
        /// <returns>True if running on a terminal server otherwise it returns false.</returns>
        public bool RunningOnTerminalServer()
        {
            bool retVal = false;

            try
            {
                // Delegates the check to IsTerminalServer; the empty catch turns any failure there
                // into false. There is no Windows guard in this method itself.
                retVal = IsTerminalServer.IsRunningOnTerminalServer();
            }
            catch
            {
            }

            return retVal;

        }

        /// <summary>
        /// Get the user name of the console user.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public string GetLoggedInUser(out string errorMessage)
        {
            // Both outputs start empty so callers can test errorMessage for emptiness; on
            // non-Windows both stay empty and no message is set.
            errorMessage = string.Empty;
            string retVal = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            // WindowsIdentity.GetCurrent returns the Windows account the calling code runs as, so
            // the result is that account rather than necessarily the user at the console.
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            if (principal != null)
            {
                retVal = principal.Identity.Name;
            }

            if (string.IsNullOrEmpty(retVal))
            {
                // Only an empty name produces a message; nothing in this method catches exceptions
                // thrown by GetCurrent, so those reach the caller.
                errorMessage = Resources.ResErrorGettingLoggedInUser;
            }

            return retVal;
        }

        /// <summary>
        /// For terminal services systems, get a unique id that represents this session and the client
        /// </summary>
        /// <returns></returns>
        public string GetTerminalServerUniqueIdentifier()
        {
            string retVal = string.Empty;

            // Outside a terminal session the method returns an empty string; nothing here catches
            // exceptions from the IsTerminalServer calls.
            if (IsTerminalServer.IsRunningOnTerminalServer())
            {
                int sessionID = IsTerminalServer.GetTerminalServerSessionID();
                string clientName = IsTerminalServer.GetTerminalServerClientNameWTSAPI();
                string username = string.Empty;

                // The user part is only filled on Windows; elsewhere it stays empty and the result
                // ends with a trailing underscore.
                if (OperatingSystem.IsWindows())
                {
                    WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    username = principal.Identity.Name;
                }

                // Session 3 with client name C and user D\U yields "3_C_D\U"; two sessions from
                // the same client for the same user therefore still differ by session number.
                retVal = sessionID.ToString() + "_" + clientName + "_" + username;
            }

            return retVal;

        }


        /// <summary>
        /// Get the serial number of the first CPU on the computer
        /// </summary>
        /// <returns></returns>
        public string GetFirstCPUID_Obsolete()
        {
            string retVal = "";

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                // No scope is given, so the searcher runs in the library's default namespace.
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_SELECT_PROCESSOR);

                ManagementObjectCollection moCollection = moSearcher.Get();
                foreach (ManagementObject mo in moCollection)
                {
                    // Returns the first non-empty ProcessorId in enumeration order; empty values
                    // move on to the next processor.
                    retVal = GetMoPropertyString(mo, WQL_PROCESSOR_ID);
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        return retVal;
                    }
                }
            }
            catch
            {
            }

            // Reached when no processor has an ID or the query fails.
            return string.Empty;

        }


        /// <summary>
        /// Gets all CPU ids.
        /// </summary>
        /// <returns></returns>
        public string GetCPUIDs_Obsolete()
        {
            string retVal = "";

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_SELECT_PROCESSOR);

                ManagementObjectCollection moCollection = moSearcher.Get();
                foreach (ManagementObject mo in moCollection)
                {
                    string val = GetMoPropertyString(mo, WQL_PROCESSOR_ID);
                    if (!string.IsNullOrEmpty(val))
                    {
                        // The separator is added only before the second and later values, so IDs A
                        // and B give "A;B" and empty IDs are skipped without leaving double
                        // separators.
                        if (!string.IsNullOrEmpty(retVal))
                        {
                            retVal += ";";
                        }

                        retVal += val;
                    }
                }
            }
            catch
            {
            }

            // Empty when no processor reports an ID, when the query fails, or on non-Windows.
            return retVal;

        }

        /// <summary>
        /// Get volume serial number of the first available local disk
        /// </summary>
        /// <returns></returns>
        public string GetFirstVolumeSerialNumber()
        {

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                // Explicit scope on the local machine; the ObjectQuery below restricts the rows by
                // DriveType code.
                ManagementScope scope = new ManagementScope(@"\\localhost\ROOT\CIMV2");

                // Only logical disks whose DriveType is 0, 1, 3 or 5 are returned, and the first
                // qualifying one in WMI order supplies the serial.
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_LogicalDisk Where DriveType = 0 or DriveType = 1 or DriveType = 3 Or DriveType = 5");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                foreach (ManagementObject volume in searcher.Get())
                {
                    // The inner try lets one unreadable volume be skipped without abandoning the
                    // rest of the enumeration.
                    try
                    {
                        string driveName = GetMoPropertyString(volume, WQL_NAME);
                        {
                            // Volumes without a Name are passed over before their serial is read.
                            if (!string.IsNullOrEmpty(driveName))
                            {
                                string serialNumber = GetMoPropertyString(volume, WQL_VOLUME_SERIAL_NUMBER);
                                if (!string.IsNullOrEmpty(serialNumber))
                                {
                                    // Returns the first non-empty serial, trimmed; volumes with an
                                    // empty serial are skipped.
                                    return serialNumber.Trim();
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }


        /// <summary>
        /// Get volume serial number of the available first local disk
        /// </summary>
        /// <returns></returns>
        private string GetFirstVolumeSerialNumber_Old()
        {

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                // Enumerates every Win32_LogicalDisk instance with no DriveType filter, and the
                // serial it returns is not trimmed.
                ManagementClass moLogicalDisk = new ManagementClass(WQL_LOGICAL_DISK);

                ManagementObjectCollection moc = moLogicalDisk.GetInstances();
                string driveName = string.Empty;

                foreach (ManagementObject mo in moc)
                {
                    driveName = GetMoPropertyString(mo, WQL_NAME);

                    {
                        if (!string.IsNullOrEmpty(driveName))
                        {
                            string serialNumber = GetMoPropertyString(mo, WQL_VOLUME_SERIAL_NUMBER);
                            if (!string.IsNullOrEmpty(serialNumber))
                            {
                                return serialNumber;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }


        /// <summary>
        /// Gets the volume serial number of the volume with the specified name
        /// </summary>
        /// <param name="volumeName"></param>
        /// <returns></returns>
        public string GetVolumeSerialNumber(string volumeName)
        {
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                ManagementClass moLogicalDisk = new ManagementClass(WQL_LOGICAL_DISK);

                ManagementObjectCollection moc = moLogicalDisk.GetInstances();
                // Each instance's Name, such as "C:", is compared with the requested volume name.
                string driveName = string.Empty;

                foreach (ManagementObject mo in moc)
                {
                    driveName = GetMoPropertyString(mo, WQL_NAME);
                    // The comparison ignores case, so "c:" matches "C:"; the first match ends the
                    // search even when its serial is empty.
                    if (string.Compare(driveName, volumeName, true) == 0)
                    {
                        return GetMoPropertyString(mo, WQL_VOLUME_SERIAL_NUMBER);
                    }
                }
            }
            catch
            {
            }

            // No matching volume, a failed query, or a non-Windows platform all produce an empty
            // string.
            return string.Empty;

        }
        /// <summary>
        /// Get system BIOS UUID
        /// </summary>
        /// <returns></returns>
        public string GetSMBiosUUID()
        {
            string retVal = string.Empty;
            // The scope path is built for the local machine only.
            string hostname = "localhost";

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                ManagementScope scope = new ManagementScope(string.Format(@"\\{0}\root\CIMV2", hostname), null);
                // Connect is called explicitly so connection failures surface here and land in the
                // catch.
                scope.Connect();

                // Only the UUID property is selected from Win32_ComputerSystemProduct.
                ObjectQuery oq = new ObjectQuery(@"SELECT UUID FROM Win32_ComputerSystemProduct");
                ManagementObjectSearcher query1 = new ManagementObjectSearcher(scope, oq);

                // The loop does not break, so with several rows the last one's UUID wins.
                foreach (ManagementBaseObject envVar in query1.Get())
                {
                    // If a row's UUID is null, ToString throws, the catch ends the loop, and the
                    // value from any earlier row is kept.
                    retVal = ((ManagementObject)envVar)["UUID"].ToString();
                }
            }
            catch
            {
            }

            // The value is trimmed before being returned; an empty string means no UUID was read.
            return retVal.Trim();
        }

        /// <summary>
        /// Get the address of the first computer hardware ethernet interface
        /// </summary>
        /// <returns></returns>
        public string GetFirstMACAddress()
        {
            // Keeps the address as WMI reports it, separators included.
            return GetFirstMACAddress(false);
        }

        /// <summary>
        /// Get the address of the first computer hardware ethernet interface
        /// </summary>
        /// <param name="stripSeparator"></param>
        /// <returns></returns>
        public string GetFirstMACAddress(bool stripSeparator)
        {
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                // GetNetworkAdapters returns a filled Queue, so the searcher is already closed
                // when this loop runs; Reset positions the enumerator before the first item.
                IEnumerator moEnumerator = GetNetworkAdapters().GetEnumerator();
                moEnumerator.Reset();
                // Both colon and dash separators are removed when stripping is requested.
                string[] seperator = { ":", "-" };

                while (moEnumerator.MoveNext())
                {
                    ManagementObject mo = (ManagementObject)moEnumerator.Current;

                    // Each adapter is read in its own try so that one failing adapter does not end
                    // the search.
                    try
                    {
                        {
                            string macAddress = GetMoPropertyString(mo, WQL_MAC_ADDRESS);
                            if (!string.IsNullOrEmpty(macAddress))
                            {
                                if (stripSeparator)
                                {
                                    // An address written as six colon-separated pairs becomes
                                    // twelve characters with no separators.
                                    macAddress = StripSplitSeparatorCharacters(macAddress, seperator);
                                }
                                // The first adapter with a non-empty MACAddress wins, in the order
                                // of the query results.
                                return macAddress;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            // Reached when no adapter has an address, the adapter query fails, or on non-Windows.
            return string.Empty;
        }

        /// <summary>
        /// Removes every occurrence of each separator in turn; for a null input Replace throws, the
        /// catch swallows it and null is returned unchanged.
        /// </summary>
        private string StripSplitSeparatorCharacters(string val, string[] splitSeprator)
        {
            try
            {
                foreach (string s in splitSeprator)
                {
                    val = val.Replace(s, "");
                }
            }
            catch
            {

            }

            return val;
        }

        /// <summary>
        /// Gets the MAC addresses of all network adapters capbable of TCP/IP
        /// networking.
        /// </summary>
        /// <returns></returns>
        public string GetMACAddresses()
        {
            // The Windows check is repeated in the overload, so this guard only saves the extra
            // call.
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            // Addresses are returned with their separators intact.
            return GetMACAddresses(false);
        }

        /// <summary>
        /// Gets the MAC addresses of all network adapters capbable of TCP/IP
        /// networking.
        /// </summary>
        /// <param name="stripSeparator">Whether to strip ':' and '-' from the MAC address</param>
        /// <returns></returns>
        public string GetMACAddresses(bool stripSeparator)
        {
            string retVal = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                // Walks the same queued adapters as GetFirstMACAddress but gathers every address
                // instead of stopping at the first.
                IEnumerator moEnumerator = GetNetworkAdapters().GetEnumerator();
                moEnumerator.Reset();

                string[] seperator = { ":", "-" };

                while (moEnumerator.MoveNext())
                {
                    ManagementObject mo = (ManagementObject)moEnumerator.Current;

                    try
                    {
                        {
                            string macAddress = GetMoPropertyString(mo, WQL_MAC_ADDRESS);
                            if (!string.IsNullOrEmpty(macAddress))
                            {
                                // Addresses are joined with ";" and only non-empty ones are
                                // included, so two adapters give "first;second" with no leading or
                                // trailing separator.
                                if (!string.IsNullOrEmpty(retVal))
                                {
                                    retVal += ";";
                                }

                                // Stripping is applied per address, after the ";" separator has
                                // been appended, so the joining separator is never removed.
                                if (stripSeparator)
                                {
                                    macAddress = StripSplitSeparatorCharacters(macAddress, seperator);
                                }

                                retVal += macAddress;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            // Empty when no adapter reports an address or when the adapter query fails.
            return retVal;
        }

        /// <summary>
        /// Get a BIOS UUID. This may not be unique.
        /// </summary>
        /// <returns></returns>
        public string GetBiosUuid()
        {
            string retVal = "";

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                // Despite the method name, the value read is the SerialNumber property of
                // Win32_BIOS.
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_SELECT_BIOS);

                ManagementObjectCollection moCollection = moSearcher.Get();
                foreach (ManagementObject mo in moCollection)
                {
                    // The loop stops at the first non-empty serial; inner spaces are kept, unlike
                    // GetBIOSSerialNumberEx, which removes them.
                    retVal = GetMoPropertyString(mo, WQL_SERIAL_NUMBER);
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        break;
                    }
                }
            }
            catch
            {
            }

            // Trimmed before return; empty when nothing was found.
            return retVal.Trim();
        }

        /// <summary>
        /// Get the serial number of the first mother board installed on the system.
        /// </summary>
        /// <returns></returns>        
        public string GetMotherBoardSerialNumber()
        {
            string ignoreMe = string.Empty;
            // Delegates to the Ex variant and discards its error message.
            return GetMotherBoardSerialNumberEx(out ignoreMe);
        }


        /// <summary>
        /// Get the serial number of the first mother board installed on the system.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public string GetMotherBoardSerialNumberEx(out string errorMessage)
        {
            string retVal = "";
            // Set to empty first so callers can tell success from failure by checking whether a
            // message was written.
            errorMessage = string.Empty;
            if (!OperatingSystem.IsWindows())
            {
                // On non-Windows the message is filled and an empty serial is returned.
                errorMessage = "GetMotherBoardSerialNumber: Unsupported operating system.";
                return string.Empty;
            }

            try
            {
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_SELECT_BASEBOARD);

                ManagementObjectCollection moCollection = moSearcher.Get();
                foreach (ManagementObject mo in moCollection)
                {
                    // Reads SerialNumber from each Win32_Baseboard row until one is non-empty.
                    retVal = GetMoPropertyString(mo, WQL_SERIAL_NUMBER);
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        // Trimming and then removing every space turns " AB 12 " into "AB12", so
                        // spacing differences do not change the identifier.
                        retVal = retVal.Trim();
                        retVal = retVal.Replace(" ", string.Empty);
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                // The exception message is passed out, and whatever value was read before the
                // failure is still returned.
                errorMessage = exp.Message;
            }

            return retVal;
        }

        /// <summary>
        /// Get the serial number of the system enclosure.
        /// </summary>
        /// <returns></returns>
        public string GetSystemEnclosureSerialNumber()
        {
            string ignoreMe = string.Empty;
            // Delegates to the Ex variant and discards its error message.
            return GetSystemEnclosureSerialNumberEx(out ignoreMe);
        }


        /// <summary>
        /// Get the serial number of the system enclosure.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public string GetSystemEnclosureSerialNumberEx(out string errorMessage)
        {
            string retVal = "";
            errorMessage = string.Empty;
            if (!OperatingSystem.IsWindows())
            {
                errorMessage = "GetSystemEnclosureSerialNumberEx: operating system not sipported. ";
                return string.Empty;
            }

            try
            {
                // Same read-and-normalise pattern as the motherboard method, applied to
                // Win32_SystemEnclosure rows.
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("Select * FROM Win32_SystemEnclosure");

                ManagementObjectCollection moCollection = moSearcher.Get();
                foreach (ManagementObject mo in moCollection)
                {
                    retVal = GetMoPropertyString(mo, WQL_SERIAL_NUMBER);
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        // The serial is trimmed and every space removed, as in the other Ex serial
                        // methods.
                        retVal = retVal.Trim();
                        retVal = retVal.Replace(" ", string.Empty);
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                errorMessage = exp.Message;
            }

            return retVal;
        }


        /// <summary>
        /// Get the serial number of the computer BIOS.
        /// </summary>
        /// <returns></returns>
        public string GetBIOSSerialNumber()
        {
            string ignoreMe = string.Empty;
            // Delegates to the Ex variant and discards its error message.
            return GetBIOSSerialNumberEx(out ignoreMe);
        }


        /// <summary>
        /// Get the serial number of the computer BIOS.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public string GetBIOSSerialNumberEx(out string errorMessage)
        {

            errorMessage = string.Empty;

            string retVal = "";
            if (!OperatingSystem.IsWindows())
            {
                errorMessage = "GetBIOSSerialNumberEx: operating system not supported. ";
                return string.Empty;
            }

            try
            {
                // Reads the BIOS SerialNumber, like GetBiosUuid, but also removes inner spaces and
                // reports failures through errorMessage.
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_SELECT_BIOS);

                ManagementObjectCollection moCollection = moSearcher.Get();
                foreach (ManagementObject mo in moCollection)
                {
                    retVal = GetMoPropertyString(mo, WQL_SERIAL_NUMBER);
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        retVal = retVal.Trim();
                        retVal = retVal.Replace(" ", string.Empty);
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                errorMessage = exp.Message;
            }

            return retVal;
        }


        /// <summary>
        /// Get the serial number of the computer system.
        /// </summary>
        /// <returns></returns>
        public string GetComputerSystemSerialNumber()
        {
            string ignoreMe = string.Empty;
            // Delegates to the Ex variant and discards its error message.
            return GetComputerSystemSerialNumberEx(out ignoreMe);
        }

        /// <summary>
        /// Get the serial number of the computer system.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public string GetComputerSystemSerialNumberEx(out string errorMessage)
        {

            errorMessage = string.Empty;

            string retVal = "";
            if (!OperatingSystem.IsWindows())
            {
                errorMessage = "GetComputerSystemSerialNumberEx: operating system not supported. ";
                return string.Empty;
            }

            try
            {
                // Uses the IdentifyingNumber property of Win32_ComputerSystemProduct as the system
                // serial.
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("Select * FROM Win32_ComputerSystemProduct");

                ManagementObjectCollection moCollection = moSearcher.Get();
                foreach (ManagementObject mo in moCollection)
                {
                    retVal = GetMoPropertyString(mo, "IdentifyingNumber");
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        // Normalised the same way as the other serials: trimmed, with every space
                        // removed.
                        retVal = retVal.Trim();
                        retVal = retVal.Replace(" ", string.Empty);
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                errorMessage = exp.Message;
            }

            return retVal;
        }

        /// <summary>
        /// Get the current Windows Active Directory domain
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public string GetActiveDirectoryComputerDomain(out string errorMessage)
        {
            errorMessage = string.Empty;

            string retVal = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                // Domain.GetComputerDomain throws when the machine is not joined to a domain, so
                // an unjoined machine returns an empty string with the exception text in
                // errorMessage.
                Domain activeDomain = Domain.GetComputerDomain();
                if (activeDomain != null)
                {
                    retVal = activeDomain.Name;
                }
            }
            catch (Exception exp)
            {
                // The exception text is the only failure detail passed back to the caller.
                errorMessage = exp.Message;
            }

            return retVal;
        }

        /// <summary>
        /// Get the current Windows Active Directory domain
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public string GetActiveDirectoryAppDomain(out string errorMessage)
        {
            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                // GetCurrentDomain resolves the domain of the current user context, which can
                // differ from the computer's domain returned by GetActiveDirectoryComputerDomain.
                Domain activeDomain = Domain.GetCurrentDomain();
                if (activeDomain != null)
                {
                    return activeDomain.Name;
                }
            }
            catch (Exception exp)
            {
                // Failures leave the result empty and carry the exception message out.
                errorMessage = exp.Message;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the machine name to allow applications use it as the machine id.
        /// </summary>
        /// <returns></returns>
        public string GetMachineName()
        {

            // Needs no WMI, so it works on every platform; it is the final fallback of the
            // identifier cascades and the identifier used inside Docker.
            return Environment.MachineName;
        }


        /// <summary>
        /// Gets whether the current operating system is 64 bit.
        /// </summary>
        /// <returns></returns>
        private static bool GetIs64BitOperatingSystem()
        {

            return Environment.Is64BitOperatingSystem;
        }


        /// <summary>
        /// Gets the caption of the operating system installed on the computer
        /// </summary>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        public string GetOperatingSystem()
        {
            string retVal = "";

            // Evaluated before the Windows check because it decides which registry path the
            // fallback below uses.
            bool is64 = GetIs64BitOperatingSystem();

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_OPERATING_SYSTEM);

                ManagementObjectCollection moCollection = moSearcher.Get();
                foreach (ManagementObject mo in moCollection)
                {
                    // The first non-empty Caption from Win32_OperatingSystem is taken.
                    retVal = GetMoPropertyString(mo, "Caption");
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        break;
                    }
                }
            }
            catch
            {
            }

            // The registry is consulted only when the WMI query produced nothing, whether because
            // it failed or returned an empty caption.
            if (string.IsNullOrEmpty(retVal))
            {
                try
                {
                    if (is64)
                    {
                        // On 64-bit systems the value comes from RegistryNative.ReadString64;
                        // registry value names are case-insensitive, so "productName" finds the
                        // usual "ProductName" entry.
                        retVal = RegistryNative.ReadString64(RegHive.HKEY_LOCAL_MACHINE, @"Software\Microsoft\Windows NT\CurrentVersion", "productName");
                    }

                    // The managed registry read is used only on 32-bit systems; on 64-bit systems
                    // an empty result from RegistryNative is returned as it stands.
                    if (string.IsNullOrEmpty(retVal) && !is64)
                    {
                        // If the key cannot be opened, key is null, the call throws, and the catch
                        // leaves the result empty.
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
                            retVal = (string)key.GetValue("productName");
                    }
                }
                catch
                {
                }
            }

            return retVal;
        }


        /// <summary>
        /// Gets the account the service ('serviceName') is configured to logon as.
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public string GetServiceLogonInfo(string serviceName)
        {
            if (!OperatingSystem.IsWindows())
            {
                // Non-Windows returns null, while a failed query or a missing service returns an
                // empty string, so callers must handle both.
                return null;
            }

            try
            {
                // Backslashes and single quotes are escaped so that the name stays inside the
                // quoted WQL literal; a name such as O'Svc becomes O\'Svc.
                string escapedServiceName = serviceName?.Replace("\\", "\\\\").Replace("'", "\\'");
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery(string.Format("select name, startname from Win32_Service where name = '{0}'", escapedServiceName))))
                {
                    // Returns the startname of the first matching service; if that property is
                    // null, ToString throws and the catch produces an empty string.
                    foreach (ManagementObject service in searcher.Get())
                        return service["startname"].ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }


        /// <summary>
        /// Returns the USB pendrive serial number for the USB adapter 
        /// that the assembly resides on wmic path win32_physicalmedia get SerialNumber
        /// </summary>
        /// <returns>Returns the string serial number if a USB pendrive is found else returns empty string. </returns>
        public string GetUSBSerialNumber()
        {
            // Uses the folder of the assembly that called this method, so the answer reflects the
            // drive that assembly was loaded from.
            string path = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            return GetUSBSerialNumber(path);
        }

        /// <summary>
        /// Returns the USB pendrive serial number for the USB adapter 
        /// that the specified path resides on
        /// </summary>
        /// <returns></returns>
        public string GetUSBSerialNumber(string path)
        {
            if (!OperatingSystem.IsWindows())
            {
                // Non-Windows returns null, while no match or a failure returns an empty string.
                return null;
            }

            try
            {
                // GetPathRoot yields a root such as "E:\"; only its first character is used in the
                // comparison below.
                string diskletter = Path.GetPathRoot(path);

                // Only disk drives with a USB interface are examined.
                foreach (ManagementObject drive in new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'").Get())
                {
                    // The Win32_PhysicalMedia instance is addressed by the drive's DeviceID; its
                    // properties are only fetched when read below.
                    ManagementObject partition = new ManagementObject("Win32_PhysicalMedia.Tag='" + drive["DeviceID"]?.ToString() + "'");
                    // Maps the physical drive to the name of its first logical disk, such as "E:",
                    // through the partition associations.
                    string drivename = GetManagementDriveName(drive);
                    
                    // Compares just the first character of each string, ignoring case, so drive
                    // "E:" matches the root "e:\"; an empty drive name never matches.
                    if (string.Compare(drivename, 0, diskletter, 0, 1, true) == 0)
                    {
                        // The serial comes from the physical media object, not from the drive row;
                        // a null SerialNumber throws here and falls through to the empty result.
                        return partition[WQL_SERIAL_NUMBER].ToString();                        
                    }
                }
            }
            catch
            {
            }

            // Reached when no USB drive holds the path or when any WMI step fails.
            return string.Empty;
        }

        #endregion

        #region __ METHODS: Private __

        /// <summary>
        /// the letter of a partition if this managementobject derived from win32_diskdrive
        /// </summary>
        /// <param name="diskpartition"></param>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        private string GetManagementDriveName(ManagementObject diskpartition)
        {
            try
            {
                // First hop: from the physical disk to its partitions through the
                // Win32_DiskDriveToDiskPartition association.
                ManagementObjectSearcher search = new ManagementObjectSearcher(
                        "Associators of {Win32_DiskDrive.DeviceID='" + diskpartition.Properties["DeviceID"].Value.ToString()
                        + "'}where AssocClass=Win32_DiskDriveToDiskPartition");
                // InfiniteTimeout lets the association query wait for as long as WMI takes.
                search.Options.Timeout = ManagementOptions.InfiniteTimeout;
                foreach (ManagementObject partition in search.Get())
                {
                    // Prints each partition's DeviceID and BootPartition flag to the console as a
                    // side effect of the lookup.
                    Console.WriteLine("DeviceID: {0}  BootPartition: {1}", partition.Properties["DeviceID"].Value.ToString(), partition.Properties["BootPartition"].Value.ToString());
                    // Second hop: from the partition to its logical disk through the
                    // Win32_LogicalDiskToPartition association.
                    ManagementObjectSearcher search2 = new ManagementObjectSearcher(
                        "Associators of {Win32_DiskPartition.DeviceID='" + partition.Properties["DeviceID"].Value.ToString()
                        + "'} where AssocClass=Win32_LogicalDiskToPartition");
                    search2.Options.Timeout = ManagementOptions.InfiniteTimeout;
                    foreach (ManagementBaseObject logicalDisk in search2.Get())
                    {
                        // Returns the Name of the first logical disk found on the first partition
                        // that has one.
                        return logicalDisk.Properties[WQL_NAME].Value.ToString();
                    }
                }
            }
            catch
            {
            }

            // Empty when the drive has no partitions with logical disks or when a query fails.
            return string.Empty;
        }


        #endregion

        #region __ METHODS: Windows Management Instrumentation Helper __

        /// <summary>
        /// Gets a list of installed network adapters.
        /// </summary>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        private Queue GetNetworkAdapters()
        {
            // The adapters are queued so callers can walk them after the searcher has been
            // disposed.
            Queue moNetworkAdapters = new Queue();

            try
            {
                // The using block disposes the searcher once enumeration ends; the queued objects
                // are still read afterwards.
                using (ManagementObjectSearcher networkAdapterSearcher = new ManagementObjectSearcher(new SelectQuery(WQL_SELECT_NETWORK_ADAPTER)))
                {
                    foreach (ManagementObject adapter in networkAdapterSearcher.Get())
                    {
                        // Queue order follows WMI enumeration order, which decides which adapter
                        // counts as the first.
                        moNetworkAdapters.Enqueue(adapter);
                    }
                }
            }
            catch
            {
            }

            // A query failure returns whatever was queued before it, which may be nothing.
            return moNetworkAdapters;
        }

        /// <summary>
        /// Returns the specified boolean property value from a ManagementObject
        /// </summary>
        /// <param name="managementObject"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        private bool GetMoPropertyBool(ManagementObject managementObject, string propertyName)
        {
            bool retVal = false;
            try
            {
                if (null != managementObject)
                {
                    object value = managementObject[propertyName];
                    if (value != null)
                    {
                        // The cast requires a boxed bool; any other type throws, and the catch
                        // leaves false.
                        retVal = (bool)value;
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Returns the specified int property value from a ManagementObject
        /// </summary>
        /// <param name="managementObject"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        private uint GetMoPropertyInt(ManagementObject managementObject, string propertyName)
        {
            uint retVal = 0;
            try
            {
                if (null != managementObject)
                {
                    object value = managementObject[propertyName];
                    if (value != null)
                    {
                        // Unboxing needs an exact uint, so a property stored as a different
                        // integer type throws and the result stays 0.
                        retVal = (uint)value;
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }



        /// <summary>
        /// Returns the specified string property value from a ManagementObject
        /// </summary>
        /// <param name="managementObject"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        private string GetMoPropertyString(ManagementObject managementObject, string propertyName)
        {
            string retVal = string.Empty;
            try
            {
                if (null != managementObject)
                {
                    // Reading a property name the class does not define throws, and the catch
                    // turns that into an empty string.
                    object value = managementObject[propertyName];
                    if (value != null)
                    {
                        // A non-string property throws InvalidCastException here, which the catch
                        // maps to an empty string.
                        retVal = (string)value;
                    }
                }
            }
            catch
            {
                retVal = string.Empty;
            }

            // Guarantees a non-null result, which the callers depend on when they call ToLower or
            // Trim without checking.
            if (retVal == null)
            {
                retVal = string.Empty;
            }

            return retVal;
        }

        #endregion

        #region __ METHODS: Public Packed getter __

        /// <summary>
        /// Checks if a string value is a valid string for use in a licensing unique system identifier.
        /// This method performs the first stage of checks
        /// starts with: base, none, not, invalid, to be filled, type2, default, tobefilled
        /// Contains: 12345678, XXXXXXXX, NULL
        /// </summary>
        /// <param name="identifier">The string to check</param>
        /// <returns>True if the identifier is valid. False otherwise</returns>
        public bool IsValidIdentifier1(string identifier)
        {
            try
            {
                // Null, empty or whitespace-only input is invalid before any list is checked.
                if (string.IsNullOrWhiteSpace(identifier))
                {
                    return false;
                }

                // Lowercasing and trimming affect only this method's copy of the value; callers
                // still hold the original string.
                identifier = identifier.ToLower().Trim();

                // Very short values are rejected: "  AB " becomes "ab", two characters, and fails.
                if (identifier.Length <= 2)
                {
                    return false;
                }

                // Prefix test: "To Be Filled By O.E.M." becomes "to be filled by o.e.m.", starts
                // with "to be filled", and is rejected.
                foreach (string match in invalidUniqueSystemIdentifiersStartsWith1)
                {
                    if (identifier.StartsWith(match))
                    {
                        return false;
                    }
                }

                // Any value containing one of these substrings anywhere is rejected.
                foreach (string match in invalidUniqueSystemIdentifiersContains1)
                {
                    if (identifier.Contains(match))
                    {
                        return false;
                    }
                }

                // Whole-value test, ignoring case; the list is empty unless something fills it.
                foreach (string match in invalidUniqueSystemIdentifiersExactMatch1)
                {
                    if (string.Compare(match, identifier, true) == 0)
                    {
                        return false;
                    }
                }

            }
            catch
            {
            }

            // Runs after the try, against the lowercased, trimmed value, so the configured regex
            // exceptions can reject an identifier that passed the built-in lists.
            if (!IsNotAnExceptionUniqueIdentifier(identifier))
            {
                return false;
            }

            // Only a value that cleared every list and every exception pattern reaches here.
            return true;

        }

        /// <summary>
        /// Checks if a string value is a valid string for use in a licensing unique system identifier.
        /// Performs the first stage checks and then the second stage:
        /// starts with: n/a, oemchassisserialnumber, 00000000, xxxxxxxx
        /// matches: oem, chassisserialnumber, serial#, 0
        /// Contains: xxxxxxxx, null, defaultstring
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public bool IsValidIdentifier2(string identifier)
        {
            try
            {
                // The first stage runs first, so every first-stage rule and the regex exceptions
                // also apply here.
                if (!IsValidIdentifier1(identifier))
                {
                    return false;
                }

                // These tests use the string exactly as the caller passed it, so StartsWith and
                // Contains here are case-sensitive and untrimmed.
                foreach (string match in invalidUniqueSystemIdentifiersStartsWith2)
                {
                    if (identifier.StartsWith(match))
                    {
                        return false;
                    }
                }

                foreach (string match in invalidUniqueSystemIdentifiersContains2)
                {
                    if (identifier.Contains(match))
                    {
                        return false;
                    }
                }

                // The exact-match list ignores case, so "Serial#" is rejected as well as
                // "serial#".
                foreach (string match in invalidUniqueSystemIdentifiersExactMatch2)
                {
                    if (string.Compare(match, identifier, true) == 0)
                    {
                        return false;
                    }
                }

            }
            catch
            {
            }

            // Returned for a value that passed both stages.
            return true;
        }


        /// <summary>
        /// Returns true (true) if the identifier is not an expection a.k.a not in the list of UniqueSystemIdentifierExceptions, otherwise returns false
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        private bool IsNotAnExceptionUniqueIdentifier(string identifier)
        {
            try
            {
                // Without configured patterns every identifier counts as not an exception.
                if (exceptionsUniqueSystemIdentifiers != null)
                {
                    foreach (string exception in exceptionsUniqueSystemIdentifiers)
                    {
                        // Regex.IsMatch is unanchored, so a pattern rejects a value when it
                        // matches any part of it; the identifier has already been lowercased by
                        // IsValidIdentifier1.
                        if (Regex.IsMatch(identifier, exception))
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// A string of comma seperated regex strings that matches unique system identifiers that should NOT be 
        /// Accepted when extracting a system unique identifier.
        /// </summary>
        public string UniqueSystemIdentifierExceptions
        {
            get
            {
                return exceptionsUniqueSystemIdentifiersCsv;
            }
            set
            {
                // The raw text is stored even when it is null or empty.
                exceptionsUniqueSystemIdentifiersCsv = value;
                if (!string.IsNullOrEmpty(value))
                {
                    // Splitting on commas means a single pattern cannot itself contain a comma.
                    string[] values = value.Split(',');
                    exceptionsUniqueSystemIdentifiers = new List<string>();
                    foreach (string s in values)
                    {
                        // Patterns are lowercased to line up with the lowercased identifiers they
                        // are matched against.
                        exceptionsUniqueSystemIdentifiers.Add(s.ToLower());
                    }
                }
            }
        }



        /// <summary>
        /// Extracts a Unique Identifier for the local system.
        /// </summary>
        /// <returns>The extracted unique identifier or an empty string if no unique identifier could be extracted.</returns>
        public string GetUniqueSystemIdentifier1()
        {
            string sn = string.Empty;

            // Inside Docker the machine name is used without any validation.
            if (RunningInDockerContainer())
            {
                sn = GetMachineName();
                if (!string.IsNullOrEmpty(sn))
                {
                    return sn;
                }
            }

            // On a VM the SMBIOS UUID is tried first; if it fails the first-stage check, the
            // hardware cascade below is used.
            if (RunningOnVM())
            {
                sn = GetSMBiosUUID();
                if (IsValidIdentifier1(sn))
                {
                    return sn;
                }
            }

            // From here each source is tried in turn — motherboard, enclosure, BIOS, computer
            // system, first volume, first MAC — and the first value passing IsValidIdentifier1 is
            // returned.
            sn = GetMotherBoardSerialNumber();
            if (!IsValidIdentifier1(sn))
            {
                // A motherboard value such as "Default string" starts with "default" and is
                // rejected, so the enclosure serial is tried next.
                sn = GetSystemEnclosureSerialNumber();
            }
            else
            {
                return sn;
            }

            if (!IsValidIdentifier1(sn))
            {
                sn = GetBIOSSerialNumber();
            }
            else
            {
                return sn;
            }

            if (!IsValidIdentifier1(sn))
            {
                sn = GetComputerSystemSerialNumber();
            }
            else
            {
                return sn;
            }

            if (!IsValidIdentifier1(sn))
            {
                sn = GetFirstVolumeSerialNumber();
            }
            else
            {
                return sn;
            }

            if (!IsValidIdentifier1(sn))
            {
                // The MAC address is taken with its separators, as WMI reports it.
                sn = GetFirstMACAddress();
            }
            else
            {
                return sn.Trim();
            }

            if (!IsValidIdentifier1(sn))
            {
                // The machine name is the last fallback and is not validated.
                sn = GetMachineName();
            }

            // Trimmed on the way out; the result can still be empty only if the machine name is
            // empty.
            return sn.Trim();

        }

        /// <summary>
        /// Given a bit pack long value, derive the parameters. Bit 1 = UseMachineName... etc. see public enum ECombinedLicenseBinding
        /// </summary>
        /// <param name="licenseBinding">The bit pack long.</param>
        /// <returns></returns>
        public string GetUniqueCombinedSystemIdentifier(int licenseBinding)
        {
            // Each accepted part is appended followed by "::", so the result keeps a trailing
            // separator whenever at least one part was added.
            string identifier = string.Empty;
            string separator = "::";
            string serialNumber = string.Empty;

            //-------------------------------------------------------------------------

            if (QlmLicense.HasFlag(licenseBinding, 16))
            {
                // The parts always appear in a fixed order — SMBIOS UUID (16), motherboard (8),
                // enclosure (64), BIOS (128), computer system (256), first volume (4), first MAC
                // (2), machine name (1) — whatever order the bits are set in.
                serialNumber = GetSMBiosUUID();
                if (IsValidIdentifier2(serialNumber))
                {
                    identifier += serialNumber;
                    identifier += separator;
                }
            }

            //-------------------------------------------------------------------------

            if (QlmLicense.HasFlag(licenseBinding, 8))
            {
                serialNumber = GetMotherBoardSerialNumber();
                // The motherboard serial is checked with the first-stage rules only; every other
                // part here must pass IsValidIdentifier2.
                if (IsValidIdentifier1(serialNumber))
                {
                    identifier += serialNumber;
                    identifier += separator;
                }
            }

            //-------------------------------------------------------------------------

            if (QlmLicense.HasFlag(licenseBinding, 64))
            {
                serialNumber = GetSystemEnclosureSerialNumber();
                if (IsValidIdentifier2(serialNumber))
                {
                    identifier += serialNumber;
                    identifier += separator;
                }
            }

            //-------------------------------------------------------------------------


            if (QlmLicense.HasFlag(licenseBinding, 128))
            {
                serialNumber = GetBIOSSerialNumber();
                if (IsValidIdentifier2(serialNumber))
                {
                    identifier += serialNumber;
                    identifier += separator;
                }
            }

            //-------------------------------------------------------------------------

            if (QlmLicense.HasFlag(licenseBinding, 256))
            {
                serialNumber = GetComputerSystemSerialNumber();
                if (IsValidIdentifier2(serialNumber))
                {
                    identifier += serialNumber;
                    identifier += separator;
                }
            }

            //-------------------------------------------------------------------------

            if (QlmLicense.HasFlag(licenseBinding, 4))
            {
                // With licenseBinding 12 (8 + 4) and both values valid, the result is the
                // motherboard serial, "::", the volume serial, and a final "::".
                serialNumber = GetFirstVolumeSerialNumber();
                if (IsValidIdentifier2(serialNumber))
                {
                    identifier += serialNumber;
                    identifier += separator;
                }
            }

            //-------------------------------------------------------------------------

            if (QlmLicense.HasFlag(licenseBinding, 2))
            {
                // The MAC address keeps its separators here.
                serialNumber = GetFirstMACAddress();
                if (IsValidIdentifier2(serialNumber))
                {
                    identifier += serialNumber;
                    identifier += separator;
                }
            }

            //-------------------------------------------------------------------------

            if (QlmLicense.HasFlag(licenseBinding, 1))
            {
                // Unlike the cascades, the machine name is validated here and can be left out
                // entirely.
                serialNumber = GetMachineName();
                if (IsValidIdentifier2(serialNumber))
                {
                    identifier += serialNumber;
                    identifier += separator;
                }
            }

            //-------------------------------------------------------------------------

            return identifier.Trim();
        }


        /// <summary>
        /// Extracts a Unique Identifier for the local system and performs see. IsValidIdentifier1() stage 2 checks.
        /// </summary>
        /// <returns>The extracted unique identifier or an empty string if no unique identifier could be extracted.</returns>
        public string GetUniqueSystemIdentifier2()
        {
            // The out log is discarded; use GetUniqueSystemIdentifierEx2 to see why each source
            // was accepted or rejected.
            string unusedString;
            return GetUniqueSystemIdentifierEx2(out unusedString);
        }

        /// <summary>
        /// Extracts a Unique Identifier for the local system.
        /// </summary>
        /// <param name="decisionLog">An out parameter that contains a log for the logical decisions made in extracting the SN</param>
        /// <returns>The extracted unique identifier or an empty string if no unique identifier could be extracted.</returns>
        public string GetUniqueSystemIdentifierEx2(out string decisionLog)
        {
            // Enables every source that ECombinedLicenseBinding.All includes, and checks them in
            // the order fixed by GetUniqueSystemIdentifierEx3.
            return GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding.All, out decisionLog);
        }


        /// <summary>
        /// Extracts a Unique Identifier for the local system.
        /// </summary>
        /// <param name="combinedLicenseBinding"></param>
        /// <param name="decisionLog">An out parameter that contains a log for the logical decisions made in extracting the SN</param>
        /// <returns>The extracted unique identifier or an empty string if no unique identifier could be extracted.</returns>
        public string GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding combinedLicenseBinding, out string decisionLog)
        {
            string sn = string.Empty;
            // Cleared up front; the finally block below fills it on every exit path, including the
            // early returns.
            decisionLog = string.Empty;
            StringBuilder logString = new StringBuilder();


            try
            {
                // Bit 512 enables the Docker shortcut, which returns the machine name without
                // validation.
                if (QlmLicense.HasFlag((int)combinedLicenseBinding, 512))
                {
                    if (RunningInDockerContainer())
                    {
                        sn = GetMachineName();
                        // An empty machine name inside Docker falls through to the next checks
                        // without adding a log entry.
                        if (!string.IsNullOrEmpty(sn))
                        {
                            logString.AppendFormat("GetUniqueSystemIdentifier2: Using DockerContainer SN: {0}. ", sn);
                            return sn;
                        }
                    }
                    else
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Not running in DockerContainer. ");
                    }
                }

                // Bit 16 tries the SMBIOS UUID, but only when a VM is detected; on physical
                // machines this bit only adds a log line.
                if (QlmLicense.HasFlag((int)combinedLicenseBinding, 16))
                {
                    if ((RunningOnVM()))
                    {
                        sn = GetSMBiosUUID();
                        // Unlike GetUniqueSystemIdentifier1, the VM UUID must pass the stricter
                        // second-stage check.
                        if (!IsValidIdentifier2(sn))
                        {
                            logString.AppendFormat("GetUniqueSystemIdentifier2: VM BIOS UUID rejected: {0}. ", sn);
                        }
                        else
                        {
                            logString.AppendFormat("GetUniqueSystemIdentifier2: Detected VM - Extracted BiosUUID: {0}. ", sn);
                            return sn;
                        }
                    }
                    else
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Not running in VM. ");
                    }
                }

                // REASSIGN sn for every iteration to ensure it does not cause issues in future checks of this code.

                if (QlmLicense.HasFlag((int)combinedLicenseBinding, 8))
                {
                    string errorMessage;
                    // The Ex variant is used so that any WMI error text ends up in the decision
                    // log next to the rejected value.
                    sn = GetMotherBoardSerialNumberEx(out errorMessage);
                    if (!IsValidIdentifier2(sn))
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Motherboard SN rejected: {0}. Error: {1}", sn, errorMessage);
                    }
                    else
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Extracted Motherboard SN: {0}.", sn);
                        return sn;
                    }
                }

                // Bit 64 enables the system enclosure serial, tried only when every earlier
                // enabled source was rejected.
                if (QlmLicense.HasFlag((int)combinedLicenseBinding, 64))
                {
                    string errorMessage;
                    sn = GetSystemEnclosureSerialNumberEx(out errorMessage);
                    if (!IsValidIdentifier2(sn))
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: System Enclosure SN rejected: {0}. Error: {1}", sn, errorMessage);
                    }
                    else
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Extracted System Enclosure SN: {0}. ", sn);
                        return sn;
                    }
                }

                // Bit 128 enables the BIOS serial.
                if (QlmLicense.HasFlag((int)combinedLicenseBinding, 128))
                {
                    string errorMessage;
                    sn = GetBIOSSerialNumberEx(out errorMessage);
                    if (!IsValidIdentifier2(sn))
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: BIOD SN rejected: {0}. Error: {1}", sn, errorMessage);
                    }
                    else
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Extracted BIOS SN: {0}. ", sn);
                        return sn;
                    }
                }

                // Bit 256 enables the computer system IdentifyingNumber.
                if (QlmLicense.HasFlag((int)combinedLicenseBinding, 256))
                {
                    string errorMessage;
                    sn = GetComputerSystemSerialNumberEx(out errorMessage);
                    if (!IsValidIdentifier2(sn))
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Computer System SN rejected: {0}. Error: {1} ", sn, errorMessage);
                    }
                    else
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer System SN: {0}. ", sn);
                        return sn;
                    }
                }

                // Bit 4 enables the first volume serial, returned trimmed when it passes.
                if (QlmLicense.HasFlag((int)combinedLicenseBinding, 4))
                {
                    sn = GetFirstVolumeSerialNumber();
                    if (!IsValidIdentifier2(sn))
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: First Volume SN rejected: {0}. ", sn);
                    }
                    else
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Volume SN: {0}. ", sn);
                        return sn.Trim();
                    }
                }

                // Bit 2 enables the first MAC address, with its separators kept.
                if (QlmLicense.HasFlag((int)combinedLicenseBinding, 2))
                {
                    sn = GetFirstMACAddress();
                    if (!IsValidIdentifier2(sn))
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: First MAC address rejected: {0}. ", sn);
                    }
                    else
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Mac Address: {0}. ", sn);
                        return sn.Trim();
                    }
                }

                // Bit 1 enables the machine name; even when rejected it stays in sn and is
                // returned, so validation here only changes the log message.
                if (QlmLicense.HasFlag((int)combinedLicenseBinding, 1))
                {
                    sn = GetMachineName();
                    if (!IsValidIdentifier2(sn))
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Computer Name rejected: {0}. ", sn);
                    }
                    else
                    {
                        logString.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer Name: {0}. ", sn);
                    }
                }

                // If bit 1 is clear, the value returned is the last source tried even though it
                // was rejected, or empty when no source bit was set.
                return sn.Trim();
            }
            finally
            {
                // Runs after any return inside the try, so the caller always receives the log text
                // gathered up to that point.
                decisionLog = logString.ToString();
            }
        }

        /// <summary>
        /// Gets whether the current process is running as a W8 (UWP) app
        /// </summary>
        /// <returns></returns>
        public bool IsRunningAsUwp()
        {
            // Always reports false; no platform check is made.
            return false;
        }

        /// <summary>
        /// Gets whether the OS version is Windows 7 (6.1) or earlier
        /// </summary>
        /// <returns></returns>
        private bool IsOsVersionEarlierThanWin7_6_1
        {
            get
            {
                int majorVersion = System.Environment.OSVersion.Version.Major;
                int minorVersion = System.Environment.OSVersion.Version.Minor;

                // The version is folded into one number, major plus minor divided by ten: version
                // 6.0 gives 6.0 and counts as earlier, while 10.0 gives 10.0 and does not.
                return (majorVersion + (minorVersion / 10.0)) <= 6.1;
            }
        }

        /// <summary>
        /// Adds a new invalid unique system identifier.
        /// </summary>
        public void AddInvalidUniqueSystemIdentifiers(string identifier)
        {
            if (!string.IsNullOrEmpty(identifier))
            {
                try
                {
                    // The entry joins the first-stage prefix list, so it is applied with
                    // StartsWith against the trimmed, lowercased identifier by every later
                    // validation on this instance.
                    invalidUniqueSystemIdentifiersStartsWith1.Add(identifier);
                }
                catch
                {

                }
            }
        }



        /// <summary>
        /// Checks if the current process is running in a Docker Container that is using the Bratelor/QLM image.
        /// </summary>
        /// <returns></returns>
        public bool RunningInDockerContainer()
        {
            bool retVal = false;
            // Only this environment variable signals Docker; no other container check is made.
            string val = Environment.GetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER");
            if (!string.IsNullOrEmpty(val))
            {
                try
                {
                    // bool.Parse accepts "true" or "false" in any letter case with surrounding
                    // whitespace; any other text such as "1" throws and leaves the result false.
                    retVal = bool.Parse(val);
                }
                catch
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Checks if an ip address is within a subnetmask.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="subnetMask">Format is 192.168.1.53/2</param>
        /// <returns></returns>
        public bool IsInSubnet(string ipAddress, string subnetMask)
        {
            bool retVal = false;

            try
            {
                // Parse IP address and subnet mask
                IPAddress ip = IPAddress.Parse(ipAddress);
                // The part before the slash is parsed as the network address that the given
                // address is compared with.
                IPAddress mask = IPAddress.Parse(subnetMask.Split('/')[0]);

                // Convert IP address and subnet mask to bytes
                byte[] ipBytes = ip.GetAddressBytes();
                byte[] maskBytes = mask.GetAddressBytes();

                // Check if both IP address and subnet mask have the same number of bytes
                if (ipBytes.Length != maskBytes.Length)
                {
                    // An IPv4 address compared with an IPv6 network throws here, and the catch
                    // turns that into false.
                    throw new ArgumentException("Length of IP address and subnet mask do not match.");
                }

                // Split the prefix length into whole bytes and remaining bits
                int bytesToCheck = int.Parse(subnetMask.Split('/')[1]) / 8;
                // With prefix 20 this gives 2 whole bytes to compare and 4 leftover bits; prefix 0
                // compares nothing and always returns true.
                int bitsToCheck = int.Parse(subnetMask.Split('/')[1]) % 8;

                // Check the bits in the IP address that are masked by the subnet mask
                for (int i = 0; i < bytesToCheck; i++)
                {
                    if (ipBytes[i] != maskBytes[i])
                    {
                        return false;
                    }
                }

                // Check the remaining bits in the IP address that are masked by the subnet mask
                if (bitsToCheck > 0)
                {
                    // For 4 leftover bits, 255 shifted left by 4 keeps the top four bits of the
                    // byte: third bytes 17 and 16 both give 16, so they match.
                    int bitMask = (255 << (8 - bitsToCheck));
                    if ((ipBytes[bytesToCheck] & bitMask) != (maskBytes[bytesToCheck] & bitMask))
                    {
                        return false;
                    }
                }

                // A prefix longer than the address length indexes past the byte array, and the
                // catch then returns false.
                return true;
            }
            catch
            {
            }

            return retVal;
        }


        /// <summary>
        /// Sends a request to the service API endpoint, which gets the real time geolocation info for an IP Address.
        /// !!! WARNING: REQUIRES INTERNET CONNECTION AND KEY FROM SERVICE PROVIDER.
        /// </summary>
        /// <param name="serviceUrl">The endpoint URL. </param>
        /// <param name="ipAddress">IP Address to geolocate.</param>
        /// <param name="apiKey">The key from the service provider.</param>
        /// <returns></returns>
        public string GetGeographicLocation(string serviceUrl, string ipAddress, string apiKey, out string json)
        {
            json = string.Empty;

            if (!string.IsNullOrEmpty(serviceUrl) && !string.IsNullOrEmpty(ipAddress))
            {
                try
                {
                    WebClient wc = new WebClient();
                    // The request URL has the form serviceUrl/ipAddress?access_key=apiKey, with no
                    // encoding applied to any of the parts.
                    string url = string.Format("{0}/{1}?access_key={2}", serviceUrl, ipAddress, apiKey);
                    // The raw response is passed out through json even when no country code is
                    // found, so callers can inspect what the service returned.
                    json = HttpRequestString(url);

                    if (!string.IsNullOrEmpty(json))
                    {
                        JsonNode? jsonObject = JsonNode.Parse(json);
                        // A response without a "success" field makes the cast throw, and the catch
                        // returns an empty string.
                        if (jsonObject != null && (bool)jsonObject["success"])
                        {
                            // Returns the country_code field as text when the service reports
                            // success.
                            return jsonObject["country_code"].ToString();
                        }
                    }
                }
                catch (Exception)
                {
                    //  this does not rethrow because we do not want to break
                    //  application just because the service is down.
                }

            }

            return string.Empty;

        }

        private string HttpRequestString(string url)
        {
            try
            {
                WebClient client = new WebClient();
                // Reads the whole response body into one string; any network failure yields an
                // empty string instead of an exception.
                using (Stream stream = client.OpenRead(url))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Private enumeration of seven named values, Source0 through Source6, numbered 0 through
        /// 6.
        /// </summary>
        private enum ProbeSource
        {
            Source0 = 0,
            Source1 = 1,
            Source2 = 2,
            Source3 = 3,
            Source4 = 4,
            Source5 = 5,
            Source6 = 6,
        }
    }


}
