/*
 * Collects hardware and environment facts on Windows, mostly through WMI queries made with
 * System.Management, and turns them into a machine identifier for license binding. Each reader
 * runs a query and takes the first or every non-empty property value through
 * GetStringPropertyValue. It often normalizes the value with Utils.CleanIdentifier and swallows
 * failures, so callers get an empty string or false instead of an exception. The identifier
 * builders (GetUniqueSystemIdentifier1, GetUniqueCombinedSystemIdentifier,
 * GetUniqueSystemIdentifierEx3) call these readers in a fixed priority order. They filter each
 * candidate through IsValidIdentifier1 or IsValidIdentifier2, which reject placeholder values
 * using per-instance blacklists and the list set through UniqueSystemIdentifierExceptions, so that
 * state must be configured before identifiers are requested. Smaller helpers cover virtual machine
 * and terminal session detection, domain and user lookups, subnet matching and a country lookup
 * over HTTP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
// ReSharper disable InconsistentNaming

namespace QlmLicenseLib
{
    /// <summary>
    /// QLM Hardware manager class
    /// </summary>
    [System.Runtime.InteropServices.ProgId("Bratelor.QlmHardware"), System.Runtime.InteropServices.Guid("81E3115F-9F8C-47C8-9AB6-2DA6F317CF01"), System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    public partial class QlmHardware : IQlmHardware
    {
        #region Members

        /// <summary>
        /// WQL namespace, query text and property names passed to ManagementObjectSearcher and
        /// GetStringPropertyValue; a property-name constant that does not match the WMI property
        /// exactly makes the lookup yield an empty string rather than an error.
        /// </summary>
        private const string WQL_ROOT_CIMV2 = "root\\CIMV2";
        private const string WQL_SELECT_COMPUTER_SYSTEM = "SELECT * FROM Win32_ComputerSystem";
        private const string WQL_SELECT_OPERATING_SYSTEM = "SELECT * FROM Win32_OperatingSystem";
        private const string WQL_MANUFACTURER = "Manufacturer";
        private const string WQL_MICROSOFT = "microsoft";
        private const string WQL_VMWARE = "vmware";
        private const string WQL_MODEL = "Model";
        private const string WQL_VIRTUALBOX = "virtualbox";
        private const string WQL_SELECT_PROCESSOR = "Select * FROM WIN32_Processor";
        private const string WQL_PROCESSOR_ID = "ProcessorId";
        private const string WQL_LOGICAL_DISK = "Win32_LogicalDisk";
        private const string WQL_COMPUTER_SYSTEM_PRODUCT = "ComputerSystemProduct ";
        private const string WQL_NAME = "Name";
        private const string WQL_VOLUME_SERIAL_NUMBER = "VolumeSerialNumber";
        private const string WQL_MAC_ADDRESS = "MACAddress";
        private const string WQL_SELECT_BIOS = "Select * FROM Win32_BIOS";
        private const string WQL_SERIAL_NUMBER = "SerialNumber";
        private const string WQL_SELECT_BASEBOARD = "Select * FROM Win32_Baseboard";
        private const string WQL_SELECT_NETWORK_ADAPTER = "select * from Win32_NetworkAdapter where NetConnectionStatus <> null";

        /// <summary>
        /// Return code of GetCurrentPackageFullName that IsRunningAsUwp treats as meaning the
        /// process has no package identity; any other return code counts as packaged.
        /// </summary>
        private const long APPMODEL_ERROR_NO_PACKAGE = 15700L;

        /// <summary>
        /// Invalid system unique identifiers.
        /// </summary>
        private readonly List<string> invalidUniqueSystemIdentifiersStartsWith1;

        /// <summary>
        /// First-tier blacklists, checked by IsValidIdentifier1 against the lowercased, cleaned
        /// identifier: a hit by prefix, by substring or by case-insensitive equality rejects the
        /// candidate.
        /// </summary>
        private readonly List<string> invalidUniqueSystemIdentifiersContains1;
        private readonly List<string> invalidUniqueSystemIdentifiersExactMatch1;
        /// <summary>
        /// Second-tier blacklists, applied by IsValidIdentifier2 only after the first tier has
        /// accepted the candidate, and checked against the identifier as passed in.
        /// </summary>
        private readonly List<string> invalidUniqueSystemIdentifiersStartsWith2;
        private readonly List<string> invalidUniqueSystemIdentifiersContains2;
        private readonly List<string> invalidUniqueSystemIdentifiersExactMatch2;

        /// <summary>The exception unique system identifiers</summary>
        private List<string> exceptionsUniqueSystemIdentifiers;

        /// <summary>The exception unique system identifiers CSV</summary>
        private string exceptionsUniqueSystemIdentifiersCsv;

        #endregion Members

        #region Unmanaged Code

        /// <summary>GET system wow64 directory.</summary>
        /// <param name="lpBuffer">The lp buffer.</param>
        /// <param name="size">The size.</param>
        /// <returns>System.Int32.</returns>
        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        public static extern int GetSystemWow64Directory(
            [System.Runtime.InteropServices.In]
            [System.Runtime.InteropServices.Out]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            StringBuilder lpBuffer,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
            uint size);

        /// <summary>Gets the length of the packaged full.</summary>
        /// <param name="packageFullNameLength">Length of the package full name.</param>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, StringBuilder value);

        #endregion Unmanaged Code

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmHardware" /> class.
        /// </summary>
        public QlmHardware()
        {
            // Seeds the blacklists. They belong to this instance, so entries added through
            // AddInvalidUniqueSystemIdentifiers on one instance do not affect another; the
            // exception list stays null until UniqueSystemIdentifierExceptions is given a
            // non-empty value.
            invalidUniqueSystemIdentifiersStartsWith1 = new List<string>
            {
                "base",
                "none",
                "not",
                "invalid",
                "to be filled",
                "type2",
                "default",
                "tobefilled"
            };
            invalidUniqueSystemIdentifiersContains1 = new List<string>
            {
                "12345678",
                "XXXXXXXX",
                "NULL"
            };
            // Starts empty, so tier-1 exact matching rejects nothing until entries are added to
            // this list.
            invalidUniqueSystemIdentifiersExactMatch1 = new List<string>();

            invalidUniqueSystemIdentifiersStartsWith2 = new List<string>
            {
                "n/a",
                "oemchassisserialnumber",
                "00000000",
                "xxxxxxxx"
            };
            invalidUniqueSystemIdentifiersContains2 = new List<string>
            {
                "xxxxxxxx",
                "null",
                "defaultstring"
            };
            // Compared with case-insensitive string.Compare in IsValidIdentifier2, so "OEM" and
            // "oem" are both rejected.
            invalidUniqueSystemIdentifiersExactMatch2 = new List<string>
            {
                "oem",
                "chassisserialnumber",
                "serial#",
                "0"
            };
        }

        /// <summary>
        /// Determines whether this instance is running on VM.
        /// </summary>
        /// <returns>true if this instance is running on VM; otherwise, false.</returns>
        public bool RunningOnVM()
        {
            // Starts false so that a WMI failure, swallowed by the empty catch below, reports the
            // machine as not virtual.
            var vm = false;
            try
            {
                // Each Win32_ComputerSystem row is tested against four signatures in turn; the
                // first hit sets the flag and ends the loop.
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ManagementScope(@"root\CIMV2"), new System.Management.ObjectQuery("SELECT * FROM Win32_ComputerSystem")))
                {
                    using (var results = searcher.Get())
                    {
                        using (var enumerator = results.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                // GetStringPropertyValue never returns null, so ToLower is safe
                                // even when the property is missing; lowercasing lets the
                                // lowercase constants match whatever casing the firmware reports.
                                var manufacturer = GetStringPropertyValue(queryObj, WQL_MANUFACTURER).ToLower();
                                var model = GetStringPropertyValue(queryObj, WQL_MODEL).ToLower();

                                // First signature: manufacturer contains WQL_MICROSOFT and model
                                // contains "virtual"; a machine from that manufacturer whose model
                                // lacks "virtual" falls through to the next checks.
                                if (string.IsNullOrEmpty(manufacturer) == false && manufacturer.Contains(WQL_MICROSOFT) && model.Contains("virtual") == true)
                                {
                                    vm = true;
                                    break;
                                }

                                if (string.IsNullOrEmpty(manufacturer) == false && manufacturer.Contains(WQL_VMWARE))
                                {
                                    vm = true;
                                    break;
                                }

                                if (string.IsNullOrEmpty(model) == false && model.Contains(WQL_VIRTUALBOX))
                                {
                                    vm = true;
                                    break;
                                }

                                // Unlike the substring tests above, this needs both values to
                                // equal the literals exactly after lowercasing.
                                if (string.IsNullOrEmpty(manufacturer) == false && string.IsNullOrEmpty(model) == false && manufacturer == "red hat" && model == "kvm")
                                {
                                    vm = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return vm;
        }

        /// <summary>
        /// Determines whether this instance is running on VMWare.
        /// </summary>
        /// <returns>true if this instance is running on VMWare; otherwise, false.</returns>
        public bool RunningOnVMWare()
        {
            var vm = false;
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ManagementScope(@"root\CIMV2"), new System.Management.ObjectQuery("SELECT * FROM Win32_ComputerSystem")))
                {
                    using (var results = searcher.Get())
                    {
                        using (var enumerator = results.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                var manufacturer = GetStringPropertyValue(queryObj, WQL_MANUFACTURER).ToLower();
                                // Only the manufacturer substring test from RunningOnVM; same
                                // query and the same silent failure to false.
                                if (manufacturer.Contains(WQL_VMWARE))
                                {
                                    vm = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return vm;
        }

        /// <summary>
        /// Determines whether this instance is running on Hyper-V.
        /// </summary>
        /// <returns>true if this instance is running on Hyper-V; otherwise, false.</returns>
        public bool RunningOnHyperV()
        {
            var vm = false;
            string manufacturer, model;
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ManagementScope(@"root\CIMV2"), new System.Management.ObjectQuery("SELECT * FROM Win32_ComputerSystem")))
                {
                    using (var results = searcher.Get())
                    {
                        using (var enumerator = results.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                manufacturer = GetStringPropertyValue(queryObj, WQL_MANUFACTURER).ToLower();
                                model = GetStringPropertyValue(queryObj, WQL_MODEL).ToLower();
                                // Same test as the first signature in RunningOnVM.
                                if (string.IsNullOrEmpty(manufacturer) == false && manufacturer.Contains(WQL_MICROSOFT) && model.Contains("virtual") == true)
                                {
                                    vm = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return vm;
        }

        /// <summary>
        /// Determines whether this instance is running on Virtual box.
        /// </summary>
        /// <returns>true if this instance is running on Virtual box; otherwise, false.</returns>
        public bool RunningOnVirtualBox()
        {
            var vm = false;
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ManagementScope(@"root\CIMV2"), new System.Management.ObjectQuery("SELECT * FROM Win32_ComputerSystem")))
                {
                    using (var results = searcher.Get())
                    {
                        using (var enumerator = results.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                var model = GetStringPropertyValue(queryObj, WQL_MODEL).ToLower();
                                // Only the model substring test from RunningOnVM.
                                if (model.Contains(WQL_VIRTUALBOX))
                                {
                                    vm = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return vm;
        }

        /// <summary>
        /// Determines whether this instance is running on KVM.
        /// </summary>
        /// <returns>true if this instance is running on KVM; otherwise, false.</returns>
        public bool RunningOnKVM()
        {
            var vm = false;
            string manufacturer, model;
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ManagementScope(@"root\CIMV2"), new System.Management.ObjectQuery("SELECT * FROM Win32_ComputerSystem")))
                {
                    using (var results = searcher.Get())
                    {
                        using (var enumerator = results.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                manufacturer = GetStringPropertyValue(queryObj, WQL_MANUFACTURER).ToLower();
                                model = GetStringPropertyValue(queryObj, WQL_MODEL).ToLower();
                                // Same exact-equality test as the last signature in RunningOnVM.
                                if (string.IsNullOrEmpty(manufacturer) == false && string.IsNullOrEmpty(model) == false && manufacturer == "red hat" && model == "kvm")
                                {
                                    vm = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return vm;
        }

        /// <summary>
        /// Determines whether this instance is running on terminal server.
        /// </summary>
        /// <returns>true if this instance is running on terminal server; otherwise, false.</returns>
        public bool RunningOnTerminalServer()
        {
            var terminalServer = false;
            try
            {
                // True inside a Remote Desktop client session; an exception is treated as a
                // console session.
                terminalServer = SystemInformation.TerminalServerSession;
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                /* ignored */
            }

            return terminalServer;
        }

        /// <summary>
        /// Gets the windows login name.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>System.String.</returns>
        public string GetLoggedInUser(out string errorMessage)
        {
            string userName;
            WindowsPrincipal wp;

            // Set up front so the out value is never null; it stays empty on success.
            errorMessage = string.Empty;
            try
            {
                wp = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                userName = wp.Identity.Name;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                userName = string.Empty;
            }

            return userName;
        }

        /// <summary>
        /// Returns a unique identifier for a terminal server running environment.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetTerminalServerUniqueIdentifier()
        {
            // Stays empty outside a terminal server session, so console callers always get an
            // empty string.
            var uniqueSystemIdentifier = string.Empty;

            // Applicable for terminal server only
            if (SystemInformation.TerminalServerSession)
            {
                var sessionId = Process.GetCurrentProcess().SessionId;
                var computerName = Environment.MachineName;
                string loginName = string.Empty;

                // Not inside a try, so an exception from WindowsIdentity reaches the caller.
                loginName = new WindowsPrincipal(WindowsIdentity.GetCurrent()).Identity.Name;

                uniqueSystemIdentifier = $"{sessionId}_{computerName}_{loginName}";
            }

            return uniqueSystemIdentifier;
        }

        /// <summary>
        /// Gets the first CPUID.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetFirstCPUID_Obsolete()
        {
            var cpuID = "";
            try
            {
                // Default local scope; returns the ProcessorId of the first processor that reports
                // one, or empty.
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ObjectQuery("Select * FROM WIN32_Processor")))
                {
                    using (var queryResults = searcher.Get())
                    {
                        using (var enumerator = queryResults.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                cpuID = GetStringPropertyValue(queryObj, WQL_PROCESSOR_ID);
                                if (string.IsNullOrEmpty(cpuID) == false)
                                {
                                    return cpuID;
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the CPUIDs.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetCPUIDs_Obsolete()
        {
            var cpuID = "";
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ObjectQuery("Select * FROM WIN32_Processor")))
                {
                    using (var queryResults = searcher.Get())
                    {
                        using (var enumerator = queryResults.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                var cpuid = GetStringPropertyValue(queryObj, WQL_PROCESSOR_ID);
                                if (!string.IsNullOrEmpty(cpuid))
                                {
                                    // The separator is added only between values, so two
                                    // processors with ids A and B yield "A;B" with no leading or
                                    // trailing ';'.
                                    if (!string.IsNullOrEmpty(cpuID))
                                    {
                                        cpuID += ";";
                                    }

                                    cpuID += cpuid;
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return cpuID;
        }

        /// <summary>
        /// Gets the first volume serial number.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetFirstVolumeSerialNumber()
        {
            string volumeSerialNumber;
            try
            {
                // Local WMI namespace addressed explicitly through localhost.
                var mgmtScope = new System.Management.ManagementScope("\\\\localhost\\ROOT\\CIMV2");
                // Drive types 0, 1, 3 and 5 are unknown, no root directory, local disk and compact
                // disc; removable (2), network (4) and RAM (6) drives are skipped.
                var qryObj = new System.Management.ObjectQuery("SELECT * FROM Win32_LogicalDisk Where DriveType = 0 or DriveType = 1 or DriveType = 3 Or DriveType = 5");
                using (var searcher = new System.Management.ManagementObjectSearcher(mgmtScope, qryObj))
                {
                    using (var queryResults = searcher.Get())
                    {
                        using (var enumerator = queryResults.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                // The per-disk try lets one unreadable disk be skipped without
                                // ending the scan.
                                try
                                {
                                    // Disks without a Name are skipped; the first disk with a
                                    // non-empty VolumeSerialNumber wins and is cleaned before it
                                    // is returned.
                                    if (!string.IsNullOrEmpty(GetStringPropertyValue(queryObj, WQL_NAME)))
                                    {
                                        volumeSerialNumber = GetStringPropertyValue(queryObj, WQL_VOLUME_SERIAL_NUMBER);
                                        if (!string.IsNullOrEmpty(volumeSerialNumber))
                                        {
                                            return Utils.CleanIdentifier(volumeSerialNumber);
                                        }
                                    }
                                }

                                // ReSharper disable once EmptyGeneralCatchClause
                                catch
                                {
                                    /* ignored */
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the volume serial number.
        /// </summary>
        /// <param name="volumeName">Name of the volume.</param>
        /// <returns>System.String.</returns>
        public string GetVolumeSerialNumber(string volumeName)
        {
            try
            {
                // A SelectQuery built from a class name alone selects every Win32_LogicalDisk
                // instance.
                using (var win32DiskDrive = new System.Management.ManagementObjectSearcher(new System.Management.SelectQuery(WQL_LOGICAL_DISK)))
                {
                    using (var queryResults = win32DiskDrive.Get())
                    {
                        using (var enumerator = queryResults.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                // Case-insensitive drive-name match, so "c:" finds "C:". The
                                // serial comes back as WMI reports it, without the cleaning
                                // GetFirstVolumeSerialNumber applies.
                                if (string.Compare(GetStringPropertyValue(queryObj, WQL_NAME), volumeName, true) == 0)
                                {
                                    return GetStringPropertyValue(queryObj, WQL_VOLUME_SERIAL_NUMBER);
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the SM bios uuid.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetSMBiosUUID()
        {
            var uuid = string.Empty;
            var machineName = "localhost";
            try
            {
                // The scope is connected before querying, so a failure to reach the namespace
                // lands in the catch below and yields an empty result.
                var mgmtScope = new System.Management.ManagementScope(string.Format(@"\\{0}\root\CIMV2", machineName), null);
                //Connect to Hardware object.
                mgmtScope.Connect();

                var query = new System.Management.ObjectQuery("SELECT UUID FROM Win32_ComputerSystemProduct");

                using (var searcher = new System.Management.ManagementObjectSearcher(mgmtScope, query))
                {
                    using (var results = searcher.Get())
                    {
                        using (var enumerator = results.GetEnumerator())
                        {
                            // Each row overwrites uuid, so with several rows the last one wins; a
                            // null UUID throws in ToString, and uuid keeps what was read before.
                            while (enumerator.MoveNext())
                            {
                                uuid = ((System.Management.ManagementObject)enumerator.Current)["UUID"].ToString();
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            // Cleaned on every path, including when nothing was read.
            return Utils.CleanIdentifier(uuid);
        }

        /// <summary>
        /// Gets the first MAC address.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetFirstMACAddress()
        {
            // Keeps the separators as WMI reports them.
            return GetFirstMACAddress(false);
        }

        /// <summary>
        /// Gets the first MAC address.
        /// </summary>
        /// <param name="stripSeparator">
        /// if set to <c>true</c> [strip separator].
        /// </param>
        /// <returns>System.String.</returns>
        public string GetFirstMACAddress(bool stripSeparator)
        {
            try
            {
                // GetNetworkAdapters fills its Queue completely before returning, so this loop
                // runs over already collected adapters.
                var results = GetNetworkAdapters().GetEnumerator();

                string[] separators =
                {
                    ":",
                    "-"
                };

                results.Reset();

                while (results.MoveNext())
                {
                    var mo = (System.Management.ManagementObject)results.Current;
                    // The per-adapter try lets an adapter whose MAC cannot be read be skipped.
                    try
                    {
                        var tempMac = GetStringPropertyValue(mo, WQL_MAC_ADDRESS);
                        if (!string.IsNullOrEmpty(tempMac))
                        {
                            if (stripSeparator)
                            {
                                // For example, "AA:BB:CC:DD:EE:FF" and "AA-BB-CC-DD-EE-FF" both
                                // become "AABBCCDDEEFF".
                                tempMac = RemoveMacSeparators(tempMac, separators);
                            }

                            // The first adapter with any MAC address wins, so the result depends
                            // on the order WMI returns adapters in.
                            return tempMac;
                        }
                    }

                    // ReSharper disable once EmptyGeneralCatchClause
                    catch
                    {
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                /* ignored */
            }

            return string.Empty;
        }

        /// <summary>
        /// Removes the mac separators.
        /// </summary>
        /// <param name="tempMac">The temp mac.</param>
        /// <param name="separators">The separators.</param>
        /// <returns>System.String.</returns>
        private string RemoveMacSeparators(string tempMac, string[] separators)
        {
            // Removes each separator in turn from the whole string; null or empty input comes back
            // unchanged.
            try
            {
                foreach (var sep in separators)
                {
                    if (!string.IsNullOrEmpty(tempMac))
                    {
                        tempMac = tempMac.Replace(sep, "");
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return tempMac;
        }

        /// <summary>
        /// Gets the all available MAC addresses
        /// </summary>
        /// <returns>a ';' separated MAC addresses string</returns>
        public string GetMACAddresses()
        {
            return GetMACAddresses(false);
        }

        /// <summary>
        /// Gets the all available MAC addresses
        /// </summary>
        /// <param name="stripSeparator">
        /// TRUE if MAC string must be returned without separator symbols, otherwise FALSE
        /// </param>
        /// <returns>a ';' separated MAC addresses string</returns>
        public string GetMACAddresses(bool stripSeparator)
        {
            var macAddresses = "";
            try
            {
                var results = GetNetworkAdapters().GetEnumerator();

                string[] separators =
                {
                    ":",
                    "-"
                };

                results.Reset();

                while (results.MoveNext())
                {
                    var mo = (System.Management.ManagementObject)results.Current;
                    try
                    {
                        var tempMac = GetStringPropertyValue(mo, WQL_MAC_ADDRESS);
                        if (!string.IsNullOrEmpty(tempMac))
                        {
                            // The ';' is prefixed only once an address is already present, e.g.
                            // "AA-BB-CC-DD-EE-FF;11-22-33-44-55-66", with no leading or trailing
                            // separator.
                            if (!string.IsNullOrEmpty(macAddresses))
                            {
                                macAddresses += ";";
                            }

                            if (stripSeparator)
                            {
                                tempMac = RemoveMacSeparators(tempMac, separators);
                            }

                            macAddresses += tempMac;
                        }
                    }

                    // ReSharper disable once EmptyGeneralCatchClause
                    catch
                    {
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                /* ignored */
            }

            return macAddresses;
        }

        /// <summary>
        /// Gets the BIOS uuid.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetBiosUuid()
        {
            // Reads the SerialNumber property of Win32_BIOS, the same source as
            // GetBIOSSerialNumberEx, but keeps inner spaces and only applies CleanIdentifier.
            var serialNumber = "";
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ObjectQuery(WQL_SELECT_BIOS)))
                {
                    using (var queryResults = searcher.Get())
                    {
                        using (var enumerator = queryResults.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                serialNumber = GetStringPropertyValue(queryObj, WQL_SERIAL_NUMBER);
                                if (!string.IsNullOrEmpty(serialNumber))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return Utils.CleanIdentifier(serialNumber);
        }

        /// <summary>
        /// Gets the motherboard serial number.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetMotherBoardSerialNumber()
        {
            var temp = string.Empty;
            // Wrapper that discards the error message.
            return GetMotherBoardSerialNumberEx(out temp);
        }

        /// <summary>
        /// Gets the motherboard serial number.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>System.String.</returns>
        public string GetMotherBoardSerialNumberEx(out string errorMessage)
        {
            var serialNumber = "";
            errorMessage = string.Empty;
            try
            {
                // Default scope; the first baseboard with a non-empty serial is used.
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ObjectQuery(WQL_SELECT_BASEBOARD)))
                {
                    using (var queryResults = searcher.Get())
                    {
                        using (var enumerator = queryResults.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                serialNumber = GetStringPropertyValue(queryObj, WQL_SERIAL_NUMBER);
                                if (!string.IsNullOrEmpty(serialNumber))
                                {
                                    serialNumber = Utils.CleanIdentifier(serialNumber);
                                    // Spaces left after CleanIdentifier are removed, so a serial
                                    // reported in space-separated groups becomes one token.
                                    serialNumber = serialNumber.Replace(" ", string.Empty);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Only the message is kept; serialNumber keeps whatever it held when the failure
                // happened.
                errorMessage = exception.Message;
            }

            return serialNumber;
        }

        /// <summary>
        /// Gets the first system enclosure serial number.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetSystemEnclosureSerialNumber()
        {
            var temp = string.Empty;
            return GetSystemEnclosureSerialNumberEx(out temp);
        }

        ///<summary>
        /// Gets the first system enclosure serial number.
        ///</summary>
        ///<param name="errorMessage">The error message.</param>
        /// <returns>System.String.</returns>
        public string GetSystemEnclosureSerialNumberEx(out string errorMessage)
        {
            var serialNumber = "";
            errorMessage = string.Empty;
            try
            {
                // Same pattern as GetMotherBoardSerialNumberEx, reading Win32_SystemEnclosure
                // instead of the baseboard.
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ObjectQuery("Select * FROM Win32_SystemEnclosure")))
                {
                    using (var queryResults = searcher.Get())
                    {
                        using (var enumerator = queryResults.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                serialNumber = GetStringPropertyValue(queryObj, WQL_SERIAL_NUMBER);
                                if (!string.IsNullOrEmpty(serialNumber))
                                {
                                    serialNumber = Utils.CleanIdentifier(serialNumber);
                                    serialNumber = serialNumber.Replace(" ", string.Empty);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }

            return serialNumber;
        }

        /// <summary>
        /// Gets the BIOS serial number.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetBIOSSerialNumber()
        {
            var temp = string.Empty;
            return GetBIOSSerialNumberEx(out temp);
        }

        /// <summary>
        /// Gets the BIOS serial number.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>System.String.</returns>
        public string GetBIOSSerialNumberEx(out string errorMessage)
        {
            var serialNumber = "";
            errorMessage = string.Empty;
            try
            {
                // Same query as GetBiosUuid, but spaces are removed and the WMI error message is
                // reported.
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ObjectQuery(WQL_SELECT_BIOS)))
                {
                    using (var queryResults = searcher.Get())
                    {
                        using (var enumerator = queryResults.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                serialNumber = GetStringPropertyValue(queryObj, WQL_SERIAL_NUMBER);
                                if (!string.IsNullOrEmpty(serialNumber))
                                {
                                    serialNumber = Utils.CleanIdentifier(serialNumber);
                                    serialNumber = serialNumber.Replace(" ", string.Empty);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }

            return serialNumber;
        }

        /// <summary>
        /// Gets the first computer system serial number.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetComputerSystemSerialNumber()
        {
            var temp = string.Empty;
            return GetComputerSystemSerialNumberEx(out temp);
        }

        /// <summary>
        /// Gets the first computer system serial number.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>System.String.</returns>
        public string GetComputerSystemSerialNumberEx(out string errorMessage)
        {
            var serialNumber = "";
            errorMessage = string.Empty;
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ObjectQuery("Select * FROM Win32_ComputerSystemProduct")))
                {
                    using (var queryResults = searcher.Get())
                    {
                        using (var enumerator = queryResults.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                // Win32_ComputerSystemProduct exposes its serial as
                                // IdentifyingNumber rather than SerialNumber.
                                serialNumber = GetStringPropertyValue(queryObj, "IdentifyingNumber");
                                if (!string.IsNullOrEmpty(serialNumber))
                                {
                                    serialNumber = Utils.CleanIdentifier(serialNumber);
                                    serialNumber = serialNumber.Replace(" ", string.Empty);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }

            return serialNumber;
        }

        /// <summary>
        /// Gets the active directory computer domain.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>System.String.</returns>
        public string GetActiveDirectoryComputerDomain(out string errorMessage)
        {
            errorMessage = string.Empty;

            // 1. Try to get the computer domain first
            var domain = string.Empty;
            try
            {
                // Throws when the computer is not joined to a domain or the domain cannot be
                // reached; the message is kept in errorMessage.
                var activeDirectoryDomain = Domain.GetComputerDomain();
                if (activeDirectoryDomain != null)
                {
                    domain = activeDirectoryDomain.Name;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            // 2. If domain is still empty, try to get it from the user domain name
            if (string.IsNullOrEmpty(domain))
            {
                try
                {
                    domain = System.Environment.UserDomainName;
                }
                catch
                {
                }
            }

            return domain;
        }

        /// <summary>
        /// Gets the active directory application domain.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>System.String.</returns>
        public string GetActiveDirectoryAppDomain(out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                // Uses the domain of the current user's security context rather than the
                // computer's; failures set errorMessage and return empty.
                var activeDirectoryDomain = Domain.GetCurrentDomain();
                if (activeDirectoryDomain != null)
                {
                    return activeDirectoryDomain.Name;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the name of the machine.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetMachineName()
        {
            // Also used as the container identifier and as the final fallback by the identifier
            // builders.
            return Environment.MachineName;
        }

        /// <summary>
        /// Gets the operating system name.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetOperatingSystem()
        {
            var result = "";

            // Evaluated first because it selects which registry fallback below is used.
            var runningUnderServiceId = IsWinService();

            try
            {
                // Takes the Caption of the first operating system instance that has one.
                using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.ManagementScope(@"root\CIMV2"), new System.Management.ObjectQuery(WQL_SELECT_OPERATING_SYSTEM)))
                {
                    using (var results = searcher.Get())
                    {
                        using (var enumerator = results.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var queryObj = (System.Management.ManagementObject)enumerator.Current;
                                result = GetStringPropertyValue(queryObj, "Caption");
                                if (!string.IsNullOrEmpty(result))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            // The registry is consulted only when WMI produced nothing.
            if (string.IsNullOrEmpty(result))
            {
                try
                {
                    if (runningUnderServiceId)
                    {
                        // The service path reads productName through RegistryKeyWrapper; if that
                        // comes back empty, the non-service branch below is skipped, so the result
                        // stays empty.
                        result = RegistryKeyWrapper.GetKeyValueAsString(RegHive.HKEY_LOCAL_MACHINE, @"Software\Microsoft\Windows NT\CurrentVersion", "productName");
                    }

                    if (string.IsNullOrEmpty(result))
                    {
                        if (!runningUnderServiceId)
                        {
                            // A missing key leaves key null, and the GetValue call then throws
                            // into the catch, leaving the result empty.
                            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
                            {
                                result = (string)key.GetValue("productName");
                            }
                        }
                    }
                }
                catch
                {
                    /* ignored */
                }
            }

            return result;
        }

        /// <summary>Gets the service logon information.</summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <returns>System.String.</returns>
        public string GetServiceLogonInfo(string serviceName)
        {
            try
            {
                // Escapes the name for a single-quoted WQL literal. Backslashes are doubled first
                // and quotes escaped second, so a'b becomes a\'b; in the opposite order the
                // backslash added for the quote would itself be doubled. A null name becomes empty
                // and matches no service.
                var escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");

                using (var searcher = new System.Management.ManagementObjectSearcher($"select name, startname from Win32_Service where name = '{escapedServiceName}'"))
                {
                    var results = searcher.Get();

                    foreach (var o in results)
                    {
                        var process = (System.Management.ManagementObject)o;
                        // Returns the account of the first matching service; a null startname
                        // throws in ToString and ends in the empty result.
                        return process["startname"].ToString();
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the USB serial number.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetUSBSerialNumber()
        {
            // GetCallingAssembly resolves to the assembly that called this overload, so the folder
            // searched is that caller's.
            var executableFolder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetCallingAssembly().Location);

            return GetUSBSerialNumber(executableFolder);
        }

        /// <summary>
        /// Gets the USB serial number.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>System.String.</returns>
        public string GetUSBSerialNumber(string path)
        {
            try
            {
                // For example, path E:\apps\tool gives the root "E:\".
                var pathRoot = System.IO.Path.GetPathRoot(path);

                using (var disks = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'"))
                {
                    using (var enumerator = disks.Get().GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            var disk = (System.Management.ManagementObject)enumerator.Current;
                            var deviceId = disk["DeviceID"];
                            var media = new System.Management.ManagementObject("Win32_PhysicalMedia.Tag='" + (deviceId == null ? null : deviceId.ToString()) + "'");
                            // Only the first character is compared, case-insensitively, so a
                            // logical disk named "E:" matches the root "e:\"; an empty name from
                            // GetBootPartition never matches.
                            if (string.Compare(GetBootPartition(disk), 0, pathRoot, 0, 1, true) == 0)
                            {
                                // Serial of the physical media whose Tag equals this USB disk's
                                // DeviceID.
                                return media[WQL_SERIAL_NUMBER].ToString();
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                /* ignored */
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the name of the first logical disk of the specified drive.
        /// </summary>
        /// <returns>System.String.</returns>
        private string GetBootPartition(System.Management.ManagementObject device)
        {
            // Walks from the disk to its partitions and from each partition to its logical disks
            // through associator queries, returning the Name of the first logical disk found (e.g.
            // "E:"); empty when there is none or any step throws.
            try
            {
                using (var partitions = new System.Management.ManagementObjectSearcher("Associators of {Win32_DiskDrive.DeviceID='" + device.Properties["DeviceID"].Value + "'}" + "where AssocClass=Win32_DiskDriveToDiskPartition"))
                {
                    // InfiniteTimeout lets the associator query wait without a time limit.
                    partitions.Options.Timeout = System.Management.ManagementOptions.InfiniteTimeout;
                    using (var results = partitions.Get())
                    {
                        foreach (System.Management.ManagementObject partition in results)
                        {
                            Console.WriteLine("DeviceID: {0}  BootPartition: {1}", partition.Properties["DeviceID"].Value.ToString(), partition.Properties["BootPartition"].Value.ToString());
                            using (var logicalDisks = new System.Management.ManagementObjectSearcher("Associators of {Win32_DiskPartition.DeviceID='" + partition.Properties["DeviceID"].Value + "'} where AssocClass=Win32_LogicalDiskToPartition"))
                            {
                                logicalDisks.Options.Timeout = System.Management.ManagementOptions.InfiniteTimeout;
                                using (var e = logicalDisks.Get().GetEnumerator())
                                {
                                    while (e.MoveNext())
                                    {
                                        var d = (System.Management.ManagementObject)e.Current;
                                        // Returns on the first logical disk, so later partitions
                                        // of the same disk are never inspected.
                                        return d.Properties[WQL_NAME].Value.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                /* ignored */
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the network adapter configurations.
        /// </summary>
        /// <returns>Queue collection.</returns>
        private Queue GetNetworkAdapters()
        {
            // Adapters are copied into a Queue so the searcher and its result collection can be
            // disposed before callers enumerate; if enumeration fails partway, the adapters
            // gathered so far are returned.
            var outputs = new Queue();

            try
            {
                // Only adapters whose NetConnectionStatus is set are returned.
                using (var searcher = new System.Management.ManagementObjectSearcher(WQL_SELECT_NETWORK_ADAPTER))
                {
                    using (var result = searcher.Get())
                    {
                        var enumerator = result.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            var item = (System.Management.ManagementObject)enumerator.Current;

                            outputs.Enqueue(item);
                        }
                    }
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                /* ignored */
            }

            return outputs;
        }

        /// <summary>
        /// Gets the string property value.
        /// </summary>
        /// <param name="objItem">The obj item.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns>System.String.</returns>
        private string GetStringPropertyValue(System.Management.ManagementObject objItem, string methodName)
        {
            object value;
            var result = string.Empty;
            try
            {
                // A missing property makes the indexer throw and a non-string value makes the cast
                // throw; both end in the catch with an empty result.
                if ((objItem != null) && ((value = objItem.Properties[methodName].Value) != null))
                {
                    result = (string)value;
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                result = string.Empty;
                /* ignored */
            }

            // Guarantees a non-null result, which callers rely on when they call ToLower or
            // Contains directly on it.
            if (result == null)
            {
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// true if the specified identifier is valid identifier1; otherwise, false.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <returns>bool.</returns>
        public bool IsValidIdentifier1(string identifier)
        {
            try
            {
                // Null, empty or whitespace-only input is rejected before any cleaning.
                if (string.IsNullOrWhiteSpace(identifier))
                {
                    return false;
                }

                // Lowercased before cleaning so the lowercase blacklist entries can match; the
                // local now holds this cleaned form, which the exception-list test below also
                // uses.
                identifier = Utils.CleanIdentifier(identifier.ToLower());

                // Compare the minimum size of an acceptable unique id
                if (identifier.Length > 2)
                {
                    foreach (var invalidIdentifier in invalidUniqueSystemIdentifiersStartsWith1)
                    {
                        // Prefix test: for example, "none123" is rejected by "none" and
                        // "defaultabc" by "default".
                        if (identifier.StartsWith(invalidIdentifier))
                        {
                            return false;
                        }
                    }

                    foreach (var invalidIdentifier in invalidUniqueSystemIdentifiersContains1)
                    {
                        if (identifier.Contains(invalidIdentifier))
                        {
                            return false;
                        }
                    }

                    foreach (var invalidIdentifier in invalidUniqueSystemIdentifiersExactMatch1)
                    {
                        if (string.Compare(invalidIdentifier, identifier, true) == 0)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                /* ignored */
            }

            // Check for exact match
            if (IsValidIdentifierExactMatch(identifier) == false)
            {
                // Rejects identifiers on the exception list; this test also runs when a blacklist
                // check above threw, since that exception is swallowed.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if identifier is valid using the standard system identifier extraction algorithm (i.e., using the first identifier found with value).
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <returns><b>true</b>, if valid identifier was used, <b>false</b> otherwise.</returns>
        public bool IsValidIdentifier2(string identifier)
        {
            try
            {
                // Tier 1 runs first; its lowercasing stays inside IsValidIdentifier1, so the
                // checks below see the argument exactly as passed in.
                if (IsValidIdentifier1(identifier) == false)
                {
                    return false;
                }

                // For example, an identifier beginning "n/a" or "00000000" is rejected here even
                // though tier 1 accepted it.
                foreach (var invalidIdentifier in invalidUniqueSystemIdentifiersStartsWith2)
                {
                    if (identifier.StartsWith(invalidIdentifier))
                    {
                        return false;
                    }
                }

                foreach (var invalidIdentifier in invalidUniqueSystemIdentifiersContains2)
                {
                    if (identifier.Contains(invalidIdentifier))
                    {
                        return false;
                    }
                }

                foreach (var invalidIdentifier in invalidUniqueSystemIdentifiersExactMatch2)
                {
                    // Case-insensitive equality, so "OEM" or "Serial#" is rejected.
                    if (string.Compare(invalidIdentifier, identifier, true) == 0)
                    {
                        return false;
                    }
                }
            }
            catch
            {
                /* ignored */
            }

            // An exception inside these checks is swallowed and the identifier then counts as
            // valid.
            return true;
        }

        /// <summary>
        /// Determines whether [is valid identifier exact match] [the specified identifier].
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <returns><c>true</c> if [is valid identifier exact match] [the specified identifier]; otherwise, <c>false</c>.</returns>
        private bool IsValidIdentifierExactMatch(string identifier)
        {
            try
            {
                // Null until UniqueSystemIdentifierExceptions is given a non-empty value, so by
                // default nothing is excluded here.
                if (exceptionsUniqueSystemIdentifiers != null)
                {
                    foreach (var invalidIdentifier in exceptionsUniqueSystemIdentifiers)
                    {
                        // Case-sensitive Equals; the stored entries are lowercased and
                        // IsValidIdentifier1 passes a lowercased, cleaned identifier.
                        if (identifier.Equals(invalidIdentifier))
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
                /* ignored */
            }

            // We are good!
            return true;
        }

        /// <summary>
        /// Gets and sets the UniqueSystemIdentifier exception. This is a comma separated list of strings.
        /// </summary>
        /// <value>The unique system identifier exceptions.</value>
        public string UniqueSystemIdentifierExceptions
        {
            get
            {
                return exceptionsUniqueSystemIdentifiersCsv;
            }

            set
            {
                // The raw text is kept for the getter; the parsed list is built only for non-empty
                // values.
                exceptionsUniqueSystemIdentifiersCsv = value;

                if (!string.IsNullOrEmpty(value))
                {
                    // Split on commas only, with each entry lowercased, so "ABC1,Def2" gives
                    // "abc1" and "def2"; spaces around an entry stay part of it.
                    string[] exceptions = value.Split(',');

                    exceptionsUniqueSystemIdentifiers = new List<string>();

                    foreach (string exception in exceptions)
                    {
                        exceptionsUniqueSystemIdentifiers.Add(exception.ToLower());
                    }
                }
            }
        }

        /// <summary>
        /// Gets the unique system identifier1.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetUniqueSystemIdentifier1()
        {
            var uniqueSystemIdentifier = string.Empty;
            // In a container, a non-empty machine name is returned at once without validation.
            if (RunningInDockerContainer())
            {
                uniqueSystemIdentifier = GetMachineName();
                if (string.IsNullOrEmpty(uniqueSystemIdentifier) == false)
                {
                    return uniqueSystemIdentifier;
                }
            }

            // On a virtual machine, the value from GetBiosUuid is preferred when it passes tier-1
            // validation.
            if (RunningOnVM())
            {
                uniqueSystemIdentifier = GetBiosUuid();
                if (IsValidIdentifier1(uniqueSystemIdentifier))
                {
                    return uniqueSystemIdentifier;
                }
            }

            // Each later source is read only when the previous candidate failed
            // IsValidIdentifier1: motherboard, enclosure, BIOS and computer-system serials, then
            // first volume serial, then first MAC. For example, an empty motherboard serial leads
            // to the enclosure serial being read.
            uniqueSystemIdentifier = GetMotherBoardSerialNumber();
            if (IsValidIdentifier1(uniqueSystemIdentifier) == false)
            {
                uniqueSystemIdentifier = GetSystemEnclosureSerialNumber();
            }
            else
            {
                return uniqueSystemIdentifier;
            }

            if (IsValidIdentifier1(uniqueSystemIdentifier) == false)
            {
                uniqueSystemIdentifier = GetBIOSSerialNumber();
            }
            else
            {
                return uniqueSystemIdentifier;
            }

            if (IsValidIdentifier1(uniqueSystemIdentifier) == false)
            {
                uniqueSystemIdentifier = GetComputerSystemSerialNumber();
            }
            else
            {
                return uniqueSystemIdentifier;
            }

            if (IsValidIdentifier1(uniqueSystemIdentifier) == false)
            {
                uniqueSystemIdentifier = GetFirstVolumeSerialNumber();
            }
            else
            {
                return uniqueSystemIdentifier;
            }

            if (IsValidIdentifier1(uniqueSystemIdentifier) == false)
            {
                uniqueSystemIdentifier = GetFirstMACAddress();
            }
            else
            {
                // The accepted volume serial is cleaned again on return.
                return Utils.CleanIdentifier(uniqueSystemIdentifier);
            }

            if (IsValidIdentifier1(uniqueSystemIdentifier) == false)
            {
                // The machine name replaces an invalid MAC and is returned without validation; a
                // valid MAC skips this and reaches the same cleaning return.
                uniqueSystemIdentifier = GetMachineName();
            }
            return Utils.CleanIdentifier(uniqueSystemIdentifier);
        }

        /// <summary>
        /// Gets the unique system identifier1.
        /// </summary>
        /// <param name="licenseBinding">The License binding.</param>
        /// <returns>System.String.</returns>
        public string GetUniqueCombinedSystemIdentifier(int licenseBinding)
        {
            // Appends every source whose bit is set in licenseBinding and that passes validation,
            // each followed by "::". With the BIOSUUID and ComputerName bits and values ABC123 and
            // HOST1, the string is "ABC123::HOST1::" before CleanIdentifier. A rejected or unset
            // source leaves no segment, so the number of segments can vary between machines.
            string separator = "::";
            string temp;
            string uniqueSystemIdentifier = string.Empty;

            if (Utils.IsLicenseBindingSet(licenseBinding, (int)ECombinedLicenseBinding.BIOSUUID))
            {
                temp = GetBiosUuid();
                if (IsValidIdentifier2(temp))
                {
                    uniqueSystemIdentifier += temp;
                    uniqueSystemIdentifier += separator;
                }
            }

            if (Utils.IsLicenseBindingSet(licenseBinding, (int)ECombinedLicenseBinding.MotherboardSerialNumber))
            {
                temp = GetMotherBoardSerialNumber();
                // The motherboard serial is checked with IsValidIdentifier1 only; the other
                // sources here use IsValidIdentifier2.
                if (IsValidIdentifier1(temp))
                {
                    uniqueSystemIdentifier += temp;
                    uniqueSystemIdentifier += separator;
                }
            }

            if (Utils.IsLicenseBindingSet(licenseBinding, (int)ECombinedLicenseBinding.SystemEnclosureSerialNumber))
            {
                temp = GetSystemEnclosureSerialNumber();
                if (IsValidIdentifier2(temp))
                {
                    uniqueSystemIdentifier += temp;
                    uniqueSystemIdentifier += separator;
                }
            }

            if (Utils.IsLicenseBindingSet(licenseBinding, (int)ECombinedLicenseBinding.BIOSSerialNumber))
            {
                temp = GetBIOSSerialNumber();
                if (IsValidIdentifier2(temp))
                {
                    uniqueSystemIdentifier += temp;
                    uniqueSystemIdentifier += separator;
                }
            }

            if (Utils.IsLicenseBindingSet(licenseBinding, (int)ECombinedLicenseBinding.ComputerSystemSerialNumber))
            {
                temp = GetComputerSystemSerialNumber();
                if (IsValidIdentifier2(temp))
                {
                    uniqueSystemIdentifier += temp;
                    uniqueSystemIdentifier += separator;
                }
            }

            if (Utils.IsLicenseBindingSet(licenseBinding, (int)ECombinedLicenseBinding.VolumeSerialNumber))
            {
                temp = GetFirstVolumeSerialNumber();
                if (IsValidIdentifier2(temp))
                {
                    uniqueSystemIdentifier += temp;
                    uniqueSystemIdentifier += separator;
                }
            }

            if (Utils.IsLicenseBindingSet(licenseBinding, (int)ECombinedLicenseBinding.PrimaryMACAddress))
            {
                temp = GetFirstMACAddress();
                if (IsValidIdentifier2(temp))
                {
                    uniqueSystemIdentifier += temp;
                    uniqueSystemIdentifier += separator;
                }
            }

            if (Utils.IsLicenseBindingSet(licenseBinding, (int)ECombinedLicenseBinding.ComputerName))
            {
                temp = GetMachineName();
                if (IsValidIdentifier2(temp))
                {
                    uniqueSystemIdentifier += temp;
                    uniqueSystemIdentifier += separator;
                }
            }

            return Utils.CleanIdentifier(uniqueSystemIdentifier);
        }

        /// <summary>
        /// Gets the unique system identifier2.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetUniqueSystemIdentifier2()
        {
            string temp;
            return GetUniqueSystemIdentifierEx2(out temp);
        }

        /// <summary>
        /// Gets the unique system identifier2.
        /// </summary>
        /// <param name="decisionLog">The decision log.</param>
        /// <returns>System.String.</returns>
        public string GetUniqueSystemIdentifierEx2(out string decisionLog)
        {
            // Uses the ECombinedLicenseBinding.All binding value.
            return GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding.All, out decisionLog);
        }

        /// <summary>
        /// Gets the unique system identifier.
        /// </summary>
        /// <param name="combinedLicenseBinding">The combined license binding.</param>
        /// <param name="decisionLog">The decision log.</param>
        /// <returns>System.String.</returns>
        public string GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding combinedLicenseBinding, out string decisionLog)
        {
            string uniqueSystemIdentifier;
            string temp2;
            string temp3;
            string temp4;
            string temp5;

            string uniqueSystemIdentifierStr = string.Empty;

            decisionLog = string.Empty;

            // Collects one sentence per source considered; the finally block copies it into
            // decisionLog even when a source throws.
            StringBuilder decisionLogBuilder = new StringBuilder();
            try
            {
                if (Utils.IsLicenseBindingSet((int)combinedLicenseBinding, (int)ECombinedLicenseBinding.Isolation))
                {
                    // With the Isolation bit set, a container with a non-empty machine name
                    // returns at once; an empty name falls through without a log entry.
                    if (RunningInDockerContainer())
                    {
                        uniqueSystemIdentifierStr = GetMachineName();
                        if (string.IsNullOrEmpty(uniqueSystemIdentifierStr) == false)
                        {
                            decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Using DockerContainer SN: {0}. ", uniqueSystemIdentifierStr);
                            uniqueSystemIdentifier = uniqueSystemIdentifierStr;
                            return uniqueSystemIdentifier;
                        }
                    }
                    else
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Not running in DockerContainer. ");
                    }
                }

                if (Utils.IsLicenseBindingSet((int)combinedLicenseBinding, (int)ECombinedLicenseBinding.BIOSUUID))
                {
                    // The BIOS value is tried only on a virtual machine; on other hardware the
                    // step is logged and skipped.
                    if (RunningOnVM() == true)
                    {
                        uniqueSystemIdentifierStr = GetBiosUuid();
                        if (IsValidIdentifier2(uniqueSystemIdentifierStr) == false)
                        {
                            decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: VM BIOS UUID rejected: {0}. ", uniqueSystemIdentifierStr);
                        }
                        else
                        {
                            decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Detected VM - Extracted BiosUUID: {0}. ", uniqueSystemIdentifierStr);
                            uniqueSystemIdentifier = uniqueSystemIdentifierStr;
                            return uniqueSystemIdentifier;
                        }
                    }
                    else
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Not running in VM. ");
                    }
                }

                if (Utils.IsLicenseBindingSet((int)combinedLicenseBinding, (int)ECombinedLicenseBinding.MotherboardSerialNumber))
                {
                    // The Ex variant supplies the WMI error text, which is logged with any
                    // rejection.
                    uniqueSystemIdentifierStr = GetMotherBoardSerialNumberEx(out temp2);
                    if (IsValidIdentifier2(uniqueSystemIdentifierStr) == false)
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Motherboard SN rejected: {0}. Error: {1}", uniqueSystemIdentifierStr, temp2);
                    }
                    else
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted Motherboard SN: {0}.", uniqueSystemIdentifierStr);
                        uniqueSystemIdentifier = uniqueSystemIdentifierStr;
                        return uniqueSystemIdentifier;
                    }
                }

                if (Utils.IsLicenseBindingSet((int)combinedLicenseBinding, (int)ECombinedLicenseBinding.SystemEnclosureSerialNumber))
                {
                    uniqueSystemIdentifierStr = GetSystemEnclosureSerialNumberEx(out temp3);
                    if (IsValidIdentifier2(uniqueSystemIdentifierStr) == false)
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: System Enclosure SN rejected: {0}. Error: {1}", uniqueSystemIdentifierStr, temp3);
                    }
                    else
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted System Enclosure SN: {0}. ", uniqueSystemIdentifierStr);
                        uniqueSystemIdentifier = uniqueSystemIdentifierStr;
                        return uniqueSystemIdentifier;
                    }
                }

                if (Utils.IsLicenseBindingSet((int)combinedLicenseBinding, (int)ECombinedLicenseBinding.BIOSSerialNumber))
                {
                    uniqueSystemIdentifierStr = GetBIOSSerialNumberEx(out temp4);
                    if (IsValidIdentifier2(uniqueSystemIdentifierStr) == false)
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: BIOD SN rejected: {0}. Error: {1}", uniqueSystemIdentifierStr, temp4);
                    }
                    else
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted BIOS SN: {0}. ", uniqueSystemIdentifierStr);
                        uniqueSystemIdentifier = uniqueSystemIdentifierStr;
                        return uniqueSystemIdentifier;
                    }
                }

                if (Utils.IsLicenseBindingSet((int)combinedLicenseBinding, (int)ECombinedLicenseBinding.ComputerSystemSerialNumber))
                {
                    uniqueSystemIdentifierStr = GetComputerSystemSerialNumberEx(out temp5);
                    if (IsValidIdentifier2(uniqueSystemIdentifierStr) == false)
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Computer System SN rejected: {0}. Error: {1} ", uniqueSystemIdentifierStr, temp5);
                    }
                    else
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer System SN: {0}. ", uniqueSystemIdentifierStr);
                        uniqueSystemIdentifier = uniqueSystemIdentifierStr;
                        return uniqueSystemIdentifier;
                    }
                }

                if (Utils.IsLicenseBindingSet((int)combinedLicenseBinding, (int)ECombinedLicenseBinding.VolumeSerialNumber))
                {
                    uniqueSystemIdentifierStr = GetFirstVolumeSerialNumber();
                    if (IsValidIdentifier2(uniqueSystemIdentifierStr) == false)
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: First Volume SN rejected: {0}. ", uniqueSystemIdentifierStr);
                    }
                    else
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Volume SN: {0}. ", uniqueSystemIdentifierStr);
                        // The volume serial and MAC are cleaned on return.
                        uniqueSystemIdentifier = Utils.CleanIdentifier(uniqueSystemIdentifierStr);
                        return uniqueSystemIdentifier;
                    }
                }

                if (Utils.IsLicenseBindingSet((int)combinedLicenseBinding, (int)ECombinedLicenseBinding.PrimaryMACAddress))
                {
                    uniqueSystemIdentifierStr = GetFirstMACAddress();
                    if (IsValidIdentifier2(uniqueSystemIdentifierStr) == false)
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: First MAC address rejected: {0}. ", uniqueSystemIdentifierStr);
                    }
                    else
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Mac Address: {0}. ", uniqueSystemIdentifierStr);
                        uniqueSystemIdentifier = Utils.CleanIdentifier(uniqueSystemIdentifierStr);
                        return uniqueSystemIdentifier;
                    }
                }

                if (Utils.IsLicenseBindingSet((int)combinedLicenseBinding, (int)ECombinedLicenseBinding.ComputerName))
                {
                    // The computer name is the last candidate; whether accepted or rejected, it
                    // only adds a log entry and falls through to the code below.
                    uniqueSystemIdentifierStr = GetMachineName();
                    if (IsValidIdentifier2(uniqueSystemIdentifierStr) == false)
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Computer Name rejected: {0}. ", uniqueSystemIdentifierStr);
                    }
                    else
                    {
                        decisionLogBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer Name: {0}. ", uniqueSystemIdentifierStr);
                    }
                }

                // Reached when no earlier source returned. The result is the last candidate read,
                // cleaned; if no binding bit was set, it comes from the initial empty string.
                uniqueSystemIdentifierStr = Utils.CleanIdentifier(uniqueSystemIdentifierStr);

                uniqueSystemIdentifier = uniqueSystemIdentifierStr;
            }
            finally
            {
                decisionLog = decisionLogBuilder.ToString();
            }

            return uniqueSystemIdentifier;
        }

        /// <summary>
        /// Determines if the application is run under the Windows Installer or as a UWP APP.
        /// </summary>
        /// <returns><b>true</b>if Running as Full Trust Windows, <b>false</b> otherwise.</returns>
        public bool IsRunningAsUwp()
        {
            try
            {
                // A Windows service is reported as unpackaged without calling the API.
                if (IsWinService())
                {
                    return false;
                }

                int length = 0;
                System.Text.StringBuilder sb = new System.Text.StringBuilder(0);

                // The first call, with length 0, asks for the required buffer size, which the API
                // writes back into length.
                GetCurrentPackageFullName(ref length, sb);

                sb = new System.Text.StringBuilder(length);
                // The second call uses a buffer of that size; only APPMODEL_ERROR_NO_PACKAGE
                // counts as unpackaged.
                return GetCurrentPackageFullName(ref length, sb) != APPMODEL_ERROR_NO_PACKAGE;
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            // Reached when IsWinService or the native call throws, for example when kernel32 does
            // not export GetCurrentPackageFullName.
            return false;
        }

        /// <summary>
        /// Allows an new invalid unique system identifier to be added
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        public void AddInvalidUniqueSystemIdentifiers(string identifier)
        {
            // The value is appended to the tier-1 prefix list as given and is later matched
            // against the lowercased, cleaned identifier, so only lowercase entries can match.
            if (string.IsNullOrEmpty(identifier) == false)
            {
                try
                {
                    invalidUniqueSystemIdentifiersStartsWith1.Add(identifier);

                    // ReSharper disable once EmptyGeneralCatchClause
                }
                catch
                {
                    /* ignored */
                }
            }
        }

        /// <summary>
        /// Determines whether [running in docker container].
        /// </summary>
        /// <returns><c>true</c> if [is running in docker container]; otherwise, <c>false</c>.</returns>
        public bool RunningInDockerContainer()
        {
            bool result = false;
            // Honored only when bool.Parse accepts it ("true" or "false" in any case, surrounding
            // whitespace allowed); anything else leaves the result false.
            var value = Environment.GetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER");
            if (string.IsNullOrEmpty(value) == false)
            {
                try
                {
                    result = bool.Parse(value);

                    // ReSharper disable once EmptyGeneralCatchClause
                }
                catch
                {
                    /* ignored */
                }
            }

            return result;
        }

        /// <summary>
        /// Method to separate out subnet address from subnet and compare it to one of PC address.
        /// </summary>
        /// <remarks>
        /// If result is true, both addresses are in same network.
        /// </remarks>
        /// <param name="ipAddress"></param>
        /// <param name="subnetMask"></param>
        /// <returns>bool</returns>
        public bool IsInSubnet(string ipAddress, string subnetMask)
        {
            bool result = false;

            try
            {
                //convert addresses into IPAddress object.
                IPAddress network = IPAddress.Parse(ipAddress);
                // Text without "/" makes the index [1] on the next statement throw, which ends as
                // false.
                IPAddress address = IPAddress.Parse(subnetMask.Split('/')[0]);

                //count bits in subnet
                int length = Convert.ToInt32(subnetMask.Split('/')[1]);

                //convert addresses to bytes.
                byte[] networkAddress = network.GetAddressBytes();
                // IPv4 gives 4 bytes and IPv6 16; mixing families throws below and ends as false.
                byte[] addressAddress = address.GetAddressBytes();

                //check length of bytes.
                if (networkAddress.Length != addressAddress.Length)
                    throw new ArgumentException("Length of IP address and subnet mask do not match.");

                //compare bytes.
                int len = length / 8;
                // Whole bytes are compared first, then the leftover bits, e.g. /20 gives len 2 and
                // rem 4, while /24 gives len 3 and rem 0.
                int rem = length % 8;
                // A prefix longer than the address runs past the byte array, and the resulting
                // exception ends as false.
                for (int i = 0; i < len; i++)
                {
                    if (networkAddress[i] != addressAddress[i])
                    {
                        return false;
                    }
                }

                // Check remaining bits
                if (rem > 0)
                {
                    int mask = 255 << (8 - rem);
                    if ((networkAddress[len] & mask) == (addressAddress[len] & mask))
                    {
                        result = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // The prefix ends on a byte boundary (e.g. /24, or /0 with no bytes compared)
                    // and every whole byte matched.
                    result = true;
                }
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Gets the geographic location.
        /// </summary>
        /// <param name="serviceUrl">The service URL.</param>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="apiKey">The API key.</param>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        public string GetGeographicLocation(string serviceUrl, string ipAddress, string apiKey, out string json)
        {
            string countryCode;
            string url;
            json = string.Empty;

            // Without a service URL or an address, no request is made and the result is empty.
            if (string.IsNullOrEmpty(serviceUrl) == false && string.IsNullOrEmpty(ipAddress) == false)
            {
                try
                {
                    url = $"{serviceUrl}/{ipAddress}?access_key={apiKey}";
                    json = Utils.DownloadJsonString(url);

                    if (string.IsNullOrEmpty(json) == false)
                    {
                        // Reads country_code from the top-level JSON object through a dynamic;
                        // json already holds the downloaded text, so the caller gets it even when
                        // this read throws.
                        countryCode = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(json).country_code;
                        return countryCode;
                    }
                }
                catch (Exception)
                {
                    /* ignored */
                }
            }

            return string.Empty;
        }

        #endregion Public Methods
    }
}
