using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Management;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Text.Json.Nodes;
using System.Windows.Forms;
using Microsoft.Win32;

namespace QlmLicenseLib
{
    /// <summary>
    /// Reads hardware and system identifiers used to bind a license to a computer.
    /// </summary>
    /// <seealso cref="QlmLicenseLib.IQlmHardware" />
    [Serializable]
    [ProgId("Bratelor.QlmHardware")]
    [Guid("81E3115F-9F8C-47C8-9AB6-2DA6F317CF01")]
    [ComVisible(true)]
    public class QlmHardware : IQlmHardware
    {
        /// <summary>
        /// WMI namespace, WQL query texts and property names shared by the readers; property values
        /// are always read through GetProp_IgnoreCase, which turns any missing or non-string value
        /// into an empty string.
        /// </summary>
        private const string WQL_ROOT_CIMV2 = @"root\CIMV2";

        private const string WQL_SELECT_COMPUTER_SYSTEM = "SELECT * FROM Win32_ComputerSystem";

        private const string WQL_SELECT_OPERATING_SYSTEM = "SELECT * FROM Win32_OperatingSystem";

        private const string WQL_MANUFACTURER = "Manufacturer";

        private const string WQL_MICROSOFT = "microsoft";

        private const string WQL_VMWARE = "vmware";

        private const string WQL_MODEL = "Model";

        private const string WQL_VIRTUALBOX = "virtualbox";

        private const string WQL_SELECT_PROCESSOR = @"Select * FROM WIN32_Processor";

        private const string WQL_PROCESSOR_ID = "ProcessorId";

        private const string WQL_LOGICAL_DISK = @"Win32_LogicalDisk";

        private const string WQL_COMPUTER_SYSTEM_PRODUCT = @"ComputerSystemProduct ";

        private const string WQL_NAME = "Name";

        private const string WQL_VOLUME_SERIAL_NUMBER = "VolumeSerialNumber";

        private const string WQL_MAC_ADDRESS = "MACAddress";

        private const string WQL_SELECT_BIOS = @"Select * FROM Win32_BIOS";

        private const string WQL_SERIAL_NUMBER = "SerialNumber";

        private const string WQL_SELECT_BASEBOARD = @"Select * FROM Win32_Baseboard";

        /// <summary>
        /// Only adapters with a NetConnectionStatus value are selected; both MAC address readers
        /// take their adapters, and their order, from this query through
        /// SelectNetworkAdapterManagementObjects.
        /// </summary>
        private const string WQL_SELECT_NETWORK_ADAPTER = @"select * from Win32_NetworkAdapter where NetConnectionStatus <> null";

        /// <summary>
        /// First rejection set, used by IsValidIdentifier1 and therefore also by
        /// IsValidIdentifier2: prefixes, substrings and exact matches that mark a value as a
        /// placeholder rather than a real serial.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersStartsWith1;
        private List<string> invalidUniqueSystemIdentifiersContains1;
        private List<string> invalidUniqueSystemIdentifiersExactMatch1;

        /// <summary>
        /// Second rejection set, checked only by IsValidIdentifier2 and only after the first set
        /// has passed.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersStartsWith2;
        private List<string> invalidUniqueSystemIdentifiersContains2;
        private List<string> invalidUniqueSystemIdentifiersExactMatch2;

        /// <summary>
        /// Lowercased entries parsed from exceptionsUniqueSystemIdentifiersCsv by the
        /// UniqueSystemIdentifierExceptions setter; null until that setter first receives a
        /// non-empty value, and while null IsNotInExceptions accepts every identifier.
        /// </summary>
        private List<string> exceptionsUniqueSystemIdentifiers;
        /// <summary>
        /// The raw comma-separated text as last set, returned unchanged by the property getter.
        /// </summary>
        private string exceptionsUniqueSystemIdentifiersCsv;

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmHardware" /> class.
        /// </summary>
        public QlmHardware()
        {
            // Prefixes are matched against the lowercased identifier, so "To Be Filled By O.E.M."
            // becomes "to be filled by o.e.m." and is rejected by "to be filled"; entries must
            // stay lowercase to match at all.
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

            // Each entry is lowercased at comparison time, so "XXXXXXXX" and "NULL" also catch
            // "xxxxxxxx" and "null" anywhere in the value; for example "sn12345678" is rejected by
            // the first entry.
            invalidUniqueSystemIdentifiersContains1 = new List<string>
          {
              "12345678",
              "XXXXXXXX",
              "NULL"
          };

            // Empty, so the exact-match loop in IsValidIdentifier1 rejects nothing unless entries
            // are added to this list.
            invalidUniqueSystemIdentifiersExactMatch1 = new List<string>
        {
        };

            // Checked after the first set passes; the enclosure reader turns "OEM Chassis Serial
            // Number" into "oemchassisserialnumber", which passes IsValidIdentifier1 but is
            // rejected by this prefix.
            invalidUniqueSystemIdentifiersStartsWith2 = new List<string>
          {
              "n/a",
              "oemchassisserialnumber",
              "00000000",
              "xxxxxxxx"
          };

            // Substring matches, so these values are rejected wherever they occur inside the
            // identifier, not only at its start.
            invalidUniqueSystemIdentifiersContains2 = new List<string>
          {
               "xxxxxxxx", "null", "defaultstring"
          };

            // Compared case-insensitively against the whole identifier, so only an identifier
            // equal to one of these entries is rejected.
            invalidUniqueSystemIdentifiersExactMatch2 = new List<string>
          {
              "oem", "chassisserialnumber", "serial#", "0",
          };
        }

        /// <summary>
        /// Determines whether the computer system is a virtual machine.
        /// </summary>
        /// <returns></returns>
        public bool RunningOnVM()
        {
            // Reads Win32_ComputerSystem and returns true on the first instance that matches any
            // of four vendor tests, the same tests RunningOnHyperV, RunningOnVMWare,
            // RunningOnVirtualBox and RunningOnKVM make one at a time; any WMI failure leaves the
            // result false.
            var isVM = false;

            // OperatingSystem.IsWindowsVersionAtLeast(5) is false on non-Windows platforms, so WMI
            // is never touched there; the same guard opens most methods in this class.
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return isVM;
            }

            try
            {
                using (var searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM))
                using (var managementObjectCollection = searcher.Get())
                {
                    var managementObjectEnumerator = managementObjectCollection.GetEnumerator();
                    try
                    {
                        while (managementObjectEnumerator.MoveNext())
                        {
                            var managementObject = (ManagementObject)managementObjectEnumerator.Current;
                            // GetProp_IgnoreCase never returns null, so ToLower cannot throw here,
                            // and a missing property becomes an empty string that fails every
                            // Contains test below.
                            var manufacturer = this.GetProp_IgnoreCase(managementObject, WQL_MANUFACTURER).ToLower();
                            var model = this.GetProp_IgnoreCase(managementObject, WQL_MODEL).ToLower();

                            // A manufacturer containing "microsoft" together with a model
                            // containing "virtual", as Hyper-V guests report with "Microsoft
                            // Corporation" and "Virtual Machine".
                            if (!string.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_MICROSOFT) && model.Contains("virtual"))
                            {
                                isVM = true;
                                break;
                            }

                            if (!string.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_VMWARE))
                            {
                                isVM = true;
                                break;
                            }

                            if (!string.IsNullOrEmpty(model) && model.Contains(WQL_VIRTUALBOX))
                            {
                                isVM = true;
                                break;
                            }

                            // KVM is recognised only when both values are non-empty, the
                            // manufacturer contains "red hat" and the model contains "kvm".
                            if (!string.IsNullOrEmpty(manufacturer) && !string.IsNullOrEmpty(model) && manufacturer.IndexOf("red hat") >= 0 && model.Contains("kvm"))
                            {
                                isVM = true;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // The enumerator is obtained outside a using statement, so it is disposed
                        // here explicitly; the searcher and collection are disposed by their using
                        // blocks.
                        managementObjectEnumerator?.Dispose();
                    }
                }
            }
            catch
            {
            }

            return isVM;
        }

        /// <summary>
        /// Determines whether the computer system is a VMware virtual machine.
        /// </summary>
        /// <returns></returns>
        public bool RunningOnVMWare()
        {
            // Only the manufacturer is checked, for the substring "vmware"; any WMI failure is
            // swallowed and yields false.
            var isVmWare = false;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return isVmWare;
            }

            try
            {
                using var searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                using var managementObjectCollection = searcher.Get();
                var managementObjectEnumerator = managementObjectCollection.GetEnumerator();
                try
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        var managementObject = (ManagementObject)managementObjectEnumerator.Current;
                        var manufacturer = this.GetProp_IgnoreCase(managementObject, WQL_MANUFACTURER).ToLower();

                        if (manufacturer.Contains(WQL_VMWARE))
                        {
                            isVmWare = true;
                            break;
                        }
                    }
                }
                finally
                {
                    managementObjectEnumerator?.Dispose();
                }
            }
            catch { }
            return isVmWare;
        }

        /// <summary>
        /// Determines whether the computer system is a Hyper-V virtual machine.
        /// </summary>
        /// <returns></returns>
        public bool RunningOnHyperV()
        {
            // Same Hyper-V test as the first branch of RunningOnVM: manufacturer containing
            // "microsoft" and model containing "virtual".
            var isHyperV = false;
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return isHyperV;
            }

            try
            {
                using var searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                using var managementObjectCollection = searcher.Get();
                var managementObjectEnumerator = managementObjectCollection.GetEnumerator();
                try
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        var managementObject = (ManagementObject)managementObjectEnumerator.Current;
                        var manufacturer = this.GetProp_IgnoreCase(managementObject, WQL_MANUFACTURER).ToLower();
                        var model = this.GetProp_IgnoreCase(managementObject, WQL_MODEL).ToLower();

                        if (!string.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_MICROSOFT) && model.Contains("virtual"))
                        {
                            isHyperV = true;
                            break;
                        }
                    }
                }
                finally
                {
                    managementObjectEnumerator?.Dispose();
                }
            }
            catch { }
            return isHyperV;
        }

        /// <summary>
        /// Determines whether the computer system is a VirtualBox virtual machine.
        /// </summary>
        /// <returns></returns>
        public bool RunningOnVirtualBox()
        {
            // Matches on the model alone, e.g. a model reported as "VirtualBox" lowercases to a
            // value containing "virtualbox".
            var isVirtualbox = false;
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return isVirtualbox;
            }

            try
            {
                using var searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                using var managementObjectCollection = searcher.Get();
                var managementObjectEnumerator = managementObjectCollection.GetEnumerator();
                try
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        var managementObject = (ManagementObject)managementObjectEnumerator.Current;
                        var model = this.GetProp_IgnoreCase(managementObject, WQL_MODEL).ToLower();
                        var isVirtual = model.Contains(WQL_VIRTUALBOX);

                        if (isVirtual)
                        {
                            isVirtualbox = true;
                            break;
                        }
                    }
                }
                finally
                {
                    managementObjectEnumerator?.Dispose();
                }
            }
            catch { }

            return isVirtualbox;
        }

        /// <summary>
        /// Determines whether the computer system is a KVM virtual machine.
        /// </summary>
        /// <returns></returns>
        public bool RunningOnKVM()
        {
            // Same Red Hat and KVM test as the last branch of RunningOnVM; both values must be
            // non-empty before the substring checks run.
            var isKvm = false;
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return isKvm;
            }

            try
            {
                using var searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                using var managementObjectCollection = searcher.Get();
                var managementObjectEnumerator = managementObjectCollection.GetEnumerator();
                try
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        var managementObject = (ManagementObject)managementObjectEnumerator.Current;
                        var manufacturer = this.GetProp_IgnoreCase(managementObject, WQL_MANUFACTURER).ToLower();
                        var model = this.GetProp_IgnoreCase(managementObject, WQL_MODEL).ToLower();

                        if (!string.IsNullOrEmpty(manufacturer) && !string.IsNullOrEmpty(model) && manufacturer.IndexOf("red hat") >= 0 && model.Contains("kvm"))
                        {
                            isKvm = true;
                            break;
                        }
                    }
                }
                finally
                {
                    managementObjectEnumerator?.Dispose();
                }
            }
            catch { }

            return isKvm;
        }

        /// <summary>
        /// Determines whether the current process runs in a terminal server (remote desktop) session.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the current session is a terminal server session; otherwise, <c>false</c>.
        /// </returns>
        public bool RunningOnTerminalServer()
        {
            // Reads SystemInformation.TerminalServerSession from Windows Forms; any exception is
            // turned into false instead of reaching the caller.
            var isTerminalServer = false;
            try
            {
                isTerminalServer = SystemInformation.TerminalServerSession;
            }
            catch { }
            return isTerminalServer;
        }

        /// <summary>
        /// Gets the name of the logged in user.
        /// </summary>
        /// <param name="errorMessage">The error message if any.</param>
        /// <returns></returns>
        public string GetLoggedInUser(out string errorMessage)
        {
            var result = string.Empty;

            errorMessage = string.Empty;
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            if (principal != null)
            {
                result = principal.Identity.Name;
            }

            if (string.IsNullOrEmpty(result))
            {
                // When no name was obtained, errorMessage receives whatever
                // NativeMethods.GetUserNamesOnSessions returns, while the return value itself
                // stays empty.
                errorMessage = NativeMethods.GetUserNamesOnSessions();
            }

            return result;
        }

        /// <summary>
        /// Gets the terminal server unique identifier.
        /// </summary>
        /// <returns></returns>
        public string GetTerminalServerUniqueIdentifier()
        {
            var identifier = string.Empty;

            if (SystemInformation.TerminalServerSession)
            {
                var sessionId = NativeMethods.GetSessionId();
                var clientName = NativeMethods.GetClientName();
                var userName = string.Empty;

                // Here the OS check guards only the user name part, and there is no try block, so
                // failures in the native calls reach the caller; on an unsupported OS the result
                // ends with an empty user, e.g. "3_ws01_".
                if (OperatingSystem.IsWindowsVersionAtLeast(5))
                {
                    var windowsPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

                    userName = windowsPrincipal.Identity.Name;
                }

                identifier = string.Concat(new string[] { sessionId.ToString(), "_", clientName, "_", userName });
            }

            return identifier;
        }

        /// <summary>
        /// Gets the processor Id of the first processor that reports one.
        /// </summary>
        /// <returns>
        /// The processor identifier.
        /// </returns>
        public string GetFirstCPUID_Obsolete()
        {
            // Uses the default WMI scope and returns the first non-empty ProcessorId exactly as
            // WMI reports it, without changing case; empty when none is found or the query fails.
            var processorId = string.Empty;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            try
            {
                var searcher = new ManagementObjectSearcher(WQL_SELECT_PROCESSOR);
                var mObjectCollection = searcher.Get();
                var enumer = mObjectCollection.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        var mObject = (ManagementObject)enumer.Current;

                        processorId = this.GetProp_IgnoreCase(mObject, WQL_PROCESSOR_ID);

                        if (!string.IsNullOrEmpty(processorId))
                        {
                            return processorId;
                        }
                    }
                }
                finally
                {
                    enumer?.Dispose();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the processor Ids of all processors on the computer, separated by semicolons.
        /// </summary>
        public string GetCPUIDs_Obsolete()
        {
            // Joins every non-empty ProcessorId with ";", so two processors reporting A and B give
            // "A;B"; empty entries are skipped, so no leading or doubled separators appear.
            var processorId = string.Empty;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            try
            {
                var searcher = new ManagementObjectSearcher(WQL_SELECT_PROCESSOR);
                var mObjectCollection = searcher.Get();
                var enumer = mObjectCollection.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        var mObject = (ManagementObject)enumer.Current;
                        var cpuId = this.GetProp_IgnoreCase(mObject, WQL_PROCESSOR_ID);

                        if (!string.IsNullOrEmpty(cpuId))
                        {
                            if (!string.IsNullOrEmpty(processorId))
                            {
                                processorId += ";";
                            }

                            processorId += cpuId;
                        }
                    }
                }
                finally
                {
                    enumer?.Dispose();
                }
            }
            catch
            {
            }

            return processorId;
        }

        /// <summary>
        /// Gets the serial number of the first logical volume found in WMI, in lower case.
        /// </summary>
        public string GetFirstVolumeSerialNumber()
        {
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            try
            {
                // DriveType values 0, 1, 3 and 5 select unknown, no-root-directory, local disk and
                // compact disc volumes, so removable (2) and network (4) drives are never
                // considered.
                const string logical_disk = WQL_LOGICAL_DISK;
                var scope = new ManagementScope("\\\\localhost\\ROOT\\CIMV2");
                var wmiConnectionQuery = new ObjectQuery("SELECT * FROM " + logical_disk + " Where DriveType = 0 or DriveType = 1 or DriveType = 3 Or DriveType = 5");
                var wmiConnectionSearcher = new ManagementObjectSearcher(scope, wmiConnectionQuery);
                var wmiResults = wmiConnectionSearcher.Get();
                var wmiResultsEnum = wmiResults.GetEnumerator();
                try
                {
                    // Returns the first volume, in WMI enumeration order, that has both a Name and
                    // a VolumeSerialNumber; a failure while reading one drive skips only that
                    // drive.
                    while (wmiResultsEnum.MoveNext())
                    {
                        var drive = (ManagementObject)wmiResultsEnum.Current;
                        try
                        {
                            var name = this.GetProp_IgnoreCase(drive, WQL_NAME);

                            if (!string.IsNullOrEmpty(name))
                            {
                                var volumeSerialNumber = this.GetProp_IgnoreCase(drive, WQL_VOLUME_SERIAL_NUMBER);

                                if (!string.IsNullOrEmpty(volumeSerialNumber))
                                {
                                    return volumeSerialNumber.ToLowerInvariant();
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    wmiResultsEnum?.Dispose();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the volume serial number of the drive letter specified.
        /// </summary>
        /// <param name="volumeName">Name of the volume.</param>
        public string GetVolumeSerialNumber(string volumeName)
        {
            // Enumerates every Win32_LogicalDisk instance and compares Name with volumeName
            // case-insensitively, so "c:" matches "C:"; the serial is returned as reported, not
            // lowercased, and a null or unmatched name gives an empty string.
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            try
            {
                var logicalDiskClass = new ManagementClass(WQL_LOGICAL_DISK);
                var wmiResults = logicalDiskClass.GetInstances();
                var wmiResultsEnum = wmiResults.GetEnumerator();
                try
                {
                    while (wmiResultsEnum.MoveNext())
                    {
                        var drive = (ManagementObject)wmiResultsEnum.Current;
                        var name = this.GetProp_IgnoreCase(drive, WQL_NAME);
                        var isMatch = string.Compare(name, volumeName, true) == 0;

                        if (isMatch)
                        {
                            return this.GetProp_IgnoreCase(drive, WQL_VOLUME_SERIAL_NUMBER);
                        }
                    }
                }
                finally
                {
                    wmiResultsEnum?.Dispose();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the SMBIOS UUID of the computer system product, in lower case.
        /// </summary>
        public string GetSMBiosUUID()
        {
            var identifier = string.Empty;
            var hardDriveSerial = string.Empty;
            // Connects explicitly to root\CIMV2 on localhost and selects only the UUID column of
            // Win32_ComputerSystemProduct.
            var machineNameToQuery = "localhost";

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return identifier;
            }

            try
            {
                var scope = new ManagementScope(string.Format("\\\\{0}\\root\\CIMV2", machineNameToQuery), null);
                scope.Connect();
                var query = new ObjectQuery("SELECT UUID FROM Win32_ComputerSystemProduct");

                var searcher = new ManagementObjectSearcher(scope, query);
                var enumer = searcher.Get().GetEnumerator();
                try
                {
                    // The loop overwrites without breaking, so when several instances exist the
                    // last UUID read is the one returned.
                    while (enumer.MoveNext())
                    {
                        var manObj = (ManagementObject)enumer.Current;

                        // A null UUID makes ToString throw; the catch then keeps whatever value
                        // was read before, which is still lowercased and returned below.
                        hardDriveSerial = manObj.GetPropertyValue("UUID").ToString();
                    }
                }
                finally
                {
                    enumer?.Dispose();
                }
            }
            catch
            {
            }

            // Runs outside the try, on the empty string when the connection or query failed, so
            // the method returns empty rather than throwing.
            identifier = hardDriveSerial.ToLowerInvariant();

            return identifier;
        }

        /// <summary>
        /// Gets the first MAC address found in the WMI table.
        /// </summary>
        public string GetFirstMACAddress()
        {
            // Delegates with separators kept, so a value such as "AA:BB:CC:DD:EE:FF" is returned
            // unchanged.
            return GetFirstMACAddress(false);
        }

        /// <summary>
        /// Returns MAC Address from first Network Card in Computer
        /// </summary>
        /// <returns>A string containing the first MAC address found</returns>
        public string GetFirstMACAddress(bool stripSeparator)
        {
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            try
            {
                // The adapters arrive already copied into a Queue, so the WMI searcher is disposed
                // before this loop runs; the first adapter with a non-empty MACAddress wins.
                var mObjectCollection = this.SelectNetworkAdapterManagementObjects();
                var separators = new string[] { ":", "-" };
                var enumer = mObjectCollection.GetEnumerator();
                enumer.Reset();

                while (enumer.MoveNext())
                {
                    var mObject = (ManagementObject)enumer.Current;
                    try
                    {
                        var macAddress = this.GetProp_IgnoreCase(mObject, WQL_MAC_ADDRESS);
                        var isValidAddress = !string.IsNullOrEmpty(macAddress);
                        if (isValidAddress)
                        {
                            var isStrip = stripSeparator;
                            if (isStrip)
                            {
                                // Removes both ":" and "-", so "AA-BB-CC-DD-EE-FF" becomes
                                // "AABBCCDDEEFF"; letter case is left as WMI reported it.
                                macAddress = this.RemoveSeparators(macAddress, separators);
                            }
                            return macAddress;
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
        /// Applies each separator in turn with string.Replace; a null value throws inside the try
        /// and comes back as null.
        /// </summary>
        private string RemoveSeparators(string value, string[] separators)
        {
            try
            {
                for (var index = 0; index < separators.Length; index++)
                {
                    value = value.Replace(separators[index], "");
                }
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Gets the MAC addresses of all network cards.
        /// </summary>
        public string GetMACAddresses()
        {
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            return GetMACAddresses(false);
        }

        /// <summary>
        /// Gets the MAC addresses of all network cards.
        /// </summary>
        public string GetMACAddresses(bool stripSeparator)
        {
            // Joins every non-empty MAC address with ";" in adapter order, e.g.
            // "AA:BB:CC:DD:EE:FF;11:22:33:44:55:66"; a failure on one adapter skips only that
            // adapter.
            var identifier = string.Empty;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            try
            {
                var mObjectCollection = this.SelectNetworkAdapterManagementObjects();
                var enumer = mObjectCollection.GetEnumerator();
                enumer.Reset();
                var separators = new string[] { ":", "-" };

                while (enumer.MoveNext())
                {
                    var mObject = (ManagementObject)enumer.Current;
                    try
                    {
                        var macAddress = this.GetProp_IgnoreCase(mObject, WQL_MAC_ADDRESS);
                        var isValidAddress = !string.IsNullOrEmpty(macAddress);
                        if (isValidAddress)
                        {
                            var isAppend = !string.IsNullOrEmpty(identifier);

                            if (isAppend)
                            {
                                identifier += ";";
                            }

                            if (stripSeparator)
                            {
                                macAddress = this.RemoveSeparators(macAddress, separators);
                            }

                            identifier += macAddress;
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

            return identifier;
        }

        /// <summary>
        /// Gets the first BIOS serial number, in lower case.
        /// </summary>
        public string GetBiosUuid()
        {
            // Reads the SerialNumber property of Win32_BIOS, the same property
            // GetBIOSSerialNumberEx reads, but keeps embedded spaces: "AB 12" becomes "ab 12" here
            // and "ab12" there. The first non-empty value wins.
            var result = string.Empty;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            try
            {
                var searcher = new ManagementObjectSearcher(WQL_SELECT_BIOS);
                var enumer = searcher.Get().GetEnumerator();

                try
                {
                    while (enumer.MoveNext())
                    {
                        var managementObject = (ManagementObject)enumer.Current;
                        result = this.GetProp_IgnoreCase(managementObject, WQL_SERIAL_NUMBER);

                        var isValidIdentifier = !string.IsNullOrEmpty(result);

                        if (isValidIdentifier)
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    enumer?.Dispose();
                }
            }
            catch
            {
            }

            // Lowercased outside the try, so a failed query returns an empty string rather than
            // throwing.
            return result.ToLowerInvariant();
        }

        /// <summary>
        /// Gets the motherboard serial number.
        /// </summary>
        public string GetMotherBoardSerialNumber()
        {
            // Discards the error text; callers that need it use GetMotherBoardSerialNumberEx.
            var identifier = this.GetMotherBoardSerialNumberEx(out _);

            return identifier;
        }

        /// <summary>
        /// Gets the motherboard serial number.
        /// </summary>
        public string GetMotherBoardSerialNumberEx(out string errorMessage)
        {
            // Reads Win32_Baseboard SerialNumber; the first non-empty value has all spaces removed
            // and is lowercased, so "AB 12 CD" becomes "ab12cd". An exception's message is passed
            // back through errorMessage.
            var identifier = string.Empty;
            bool isValidIdentifier;
            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                errorMessage = "GetMotherBoardSerialNumber: Unsupported operating system.";
                return string.Empty;
            }

            try
            {
                var searcher = new ManagementObjectSearcher(WQL_SELECT_BASEBOARD);
                var enumer = searcher.Get().GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        var managementObject = (ManagementObject)enumer.Current;
                        identifier = this.GetProp_IgnoreCase(managementObject, WQL_SERIAL_NUMBER);
                        // If every instance reports an empty serial, the loop ends with identifier
                        // empty, which both validators reject.
                        isValidIdentifier = !string.IsNullOrEmpty(identifier);
                        if (isValidIdentifier)
                        {
                            identifier = identifier.Replace(" ", string.Empty);
                            identifier = identifier.ToLowerInvariant();
                            break;
                        }
                    }
                }
                finally
                {
                    enumer?.Dispose();
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            return identifier;
        }

        /// <summary>
        /// Gets the system enclosure serial number.
        /// </summary>
        /// <returns></returns>
        public string GetSystemEnclosureSerialNumber()
        {
            var result = this.GetSystemEnclosureSerialNumberEx(out _);

            return result;
        }

        /// <summary>
        /// Gets the system enclosure serial number.
        /// </summary>
        /// <returns></returns>
        public string GetSystemEnclosureSerialNumberEx(out string errorMessage)
        {
            // Same steps as the motherboard reader, applied to Win32_SystemEnclosure; removing
            // spaces is what turns "OEM Chassis Serial Number" into the "oemchassisserialnumber"
            // entry of the second rejection set.
            var identifier = string.Empty;
            bool isValidIdentifier;
            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                errorMessage = "GetSystemEnclosureSerialNumberEx: operating system not sipported. ";
                return string.Empty;
            }

            try
            {
                var searcher = new ManagementObjectSearcher("Select * FROM Win32_SystemEnclosure");
                var enumer = searcher.Get().GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        var managementObject = (ManagementObject)enumer.Current;
                        identifier = this.GetProp_IgnoreCase(managementObject, WQL_SERIAL_NUMBER);
                        isValidIdentifier = !string.IsNullOrEmpty(identifier);
                        if (isValidIdentifier)
                        {
                            identifier = identifier.Replace(" ", string.Empty);
                            identifier = identifier.ToLowerInvariant();
                            break;
                        }
                    }
                }
                finally
                {
                    enumer?.Dispose();
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            return identifier;
        }

        /// <summary>
        /// Gets the Bios serial number.
        /// </summary>
        public string GetBIOSSerialNumber()
        {
            var identifier = this.GetBIOSSerialNumberEx(out _);

            return identifier;
        }

        /// <summary>
        /// Gets the Bios serial number.
        /// </summary>
        public string GetBIOSSerialNumberEx(out string errorMessage)
        {
            // Reads the same Win32_BIOS SerialNumber as GetBiosUuid, but removes spaces and
            // reports any exception message.
            var identifier = string.Empty;
            bool isValidIdentifier;
            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                errorMessage = "GetBIOSSerialNumberEx: operating system not supported. ";
                return string.Empty;
            }

            try
            {
                var searcher = new ManagementObjectSearcher(WQL_SELECT_BIOS);
                var enumer = searcher.Get().GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        var managementObject = (ManagementObject)enumer.Current;
                        identifier = this.GetProp_IgnoreCase(managementObject, WQL_SERIAL_NUMBER);
                        isValidIdentifier = !string.IsNullOrEmpty(identifier);
                        if (isValidIdentifier)
                        {
                            identifier = identifier.Replace(" ", string.Empty);
                            identifier = identifier.ToLowerInvariant();
                            break;
                        }
                    }
                }
                finally
                {
                    enumer?.Dispose();
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            return identifier;
        }

        /// <summary>
        /// Gets the computer system serial number.
        /// </summary>
        /// <returns></returns>
        public string GetComputerSystemSerialNumber()
        {
            var result = this.GetComputerSystemSerialNumberEx(out _);

            return result;
        }

        /// <summary>
        /// Gets the computer system serial number.
        /// </summary>
        /// <returns></returns>
        public string GetComputerSystemSerialNumberEx(out string errorMessage)
        {
            // Reads IdentifyingNumber from Win32_ComputerSystemProduct, then strips spaces from
            // and lowercases the first non-empty value.
            var identifier = string.Empty;
            bool isValidIdentifier;
            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                errorMessage = "GetComputerSystemSerialNumberEx: operating system not supported. ";
                return string.Empty;
            }

            try
            {
                const string query = "Select * FROM Win32_ComputerSystemProduct";

                var searcher = new ManagementObjectSearcher(query);
                var enumer = searcher.Get().GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        var managementObject = (ManagementObject)enumer.Current;
                        identifier = this.GetProp_IgnoreCase(managementObject, "IdentifyingNumber");
                        isValidIdentifier = !string.IsNullOrEmpty(identifier);
                        if (isValidIdentifier)
                        {
                            identifier = identifier.Replace(" ", string.Empty);
                            identifier = identifier.ToLowerInvariant();
                            break;
                        }
                    }
                }
                finally
                {
                    enumer?.Dispose();
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            return identifier;
        }

        /// <summary>
        /// Gets the name of the Active Directory domain the computer belongs to. Returns an empty string on error.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public string GetActiveDirectoryComputerDomain(out string errorMessage)
        {
            // Domain.GetComputerDomain throws when the computer is not joined to a domain or the
            // domain cannot be reached; that message goes to errorMessage and the result stays
            // empty.
            var domain = string.Empty;
            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            try
            {
                var domain2 = Domain.GetComputerDomain();

                if (domain2 != null)
                {
                    domain = domain2.Name;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            return domain;
        }

        /// <summary>
        /// Gets the name of the Active Directory domain of the current user. Returns an empty string on error.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public string GetActiveDirectoryAppDomain(out string errorMessage)
        {
            // Uses the current user's domain instead of the computer's, with the same error
            // handling as GetActiveDirectoryComputerDomain.
            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return string.Empty;
            }

            try
            {
                var domain2 = Domain.GetCurrentDomain();
                if (domain2 != null)
                {
                    return domain2.Name;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the name of the current machine.
        /// </summary>
        public string GetMachineName()
        {
            // Has no OS check or try block; the identifier selection methods use this value as
            // their last-resort source.
            return Environment.MachineName;
        }

        /// <summary>
        /// Gets the operating system.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public string GetOperatingSystem()
        {
            // Prefers the Caption of Win32_OperatingSystem and falls back to the registry
            // ProductName only when WMI returned nothing.
            var caption = "";
            var isNotSupported = !OperatingSystem.IsWindowsVersionAtLeast(5);
            var is64BitOperatingSystem = Environment.Is64BitOperatingSystem;

            if (isNotSupported)
            {
                return string.Empty;
            }

            try
            {
                var searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_OPERATING_SYSTEM);
                var managementObjectEnumerator = searcher.Get().GetEnumerator();

                try
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        var managementObject = (ManagementObject)managementObjectEnumerator.Current;
                        caption = this.GetProp_IgnoreCase(managementObject, "Caption");

                        if (!string.IsNullOrEmpty(caption))
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    managementObjectEnumerator?.Dispose();
                }
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(caption))
            {
                try
                {
                    if (is64BitOperatingSystem)
                    {
                        // On 64-bit Windows the read goes through
                        // StaticHolder461.ReadRegistryValue, and its result alone decides the
                        // caption there, because the direct registry read below runs only on
                        // 32-bit systems.
                        caption = StaticHolder461.ReadRegistryValue(RegHive.HKEY_LOCAL_MACHINE, @"Software\Microsoft\Windows NT\CurrentVersion", "productName");
                    }

                    if (string.IsNullOrEmpty(caption) && !is64BitOperatingSystem)
                    {
                        // Registry value names are case-insensitive, so "productName" finds
                        // ProductName; a missing key makes GetValue throw on null, which the catch
                        // turns into an empty caption.
                        using var currentVersionKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion");
                        caption = (string)currentVersionKey.GetValue("productName");
                    }
                }
                catch
                {
                }
            }

            return caption;
        }

        /// <summary>
        /// Gets the account a service logs on with.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <returns></returns>
        public string GetServiceLogonInfo(string serviceName)
        {
            // Returns null on an unsupported OS but an empty string when the service is not found
            // or the query fails, so callers must handle both.
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return null;
            }

            try
            {
                // Escapes backslashes first and single quotes second for the WQL string literal,
                // so "a\b'c" becomes "a\\b\'c"; in the other order the backslash added before the
                // quote would itself be doubled.
                var escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                var wmiQuery = new SelectQuery(string.Format("select name, startname from Win32_Service where name = '{0}'", escapedServiceName));

                using var wmiConnectionSearcher = new ManagementObjectSearcher(wmiQuery);

                var enumer = wmiConnectionSearcher.Get().GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        var service = (ManagementObject)enumer.Current;

                        // Only the first matching service is read; a null StartName makes ToString
                        // throw, and the method then returns an empty string.
                        var startName = service.GetPropertyValue("startname").ToString();

                        return startName;
                    }
                }
                finally
                {
                    enumer?.Dispose();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the serial number of the USB drive the calling assembly runs from. Returns string.Empty otherwise.
        /// </summary>
        /// <returns></returns>
        public string GetUSBSerialNumber()
        {
            // Assembly.GetCallingAssembly gives the assembly of the method that called this one,
            // so the folder checked belongs to that caller rather than to this library.
            var callingAssembly = Assembly.GetCallingAssembly();
            var exeFolder = Path.GetDirectoryName(callingAssembly.Location);
            var serialNo = this.GetUSBSerialNumber(exeFolder);
            return serialNo;
        }

        /// <summary>
        /// Gets the serial number of the USB drive that holds the specified path. Returns string.Empty otherwise.
        /// </summary>
        public string GetUSBSerialNumber(string path)
        {
            // Returns null on an unsupported OS and an empty string when no USB disk matches the
            // path.
            if (!OperatingSystem.IsWindowsVersionAtLeast(5))
            {
                return null;
            }

            try
            {
                var pathRoot = Path.GetPathRoot(path);

                // Only disk drives whose InterfaceType is USB are considered.
                var search = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'");
                var enumer = search.Get().GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        var drive = (ManagementObject)enumer.Current;
                        var deviceId = drive.GetPropertyValue("DeviceID");
                        // The serial comes from the Win32_PhysicalMedia instance whose Tag equals
                        // the disk's DeviceID, not from Win32_DiskDrive itself.
                        var disk = new ManagementObject("Win32_PhysicalMedia.Tag='" + deviceId?.ToString() + "'");

                        var name = this.GetLogicalDiskName(drive);
                        // Only the first character is compared, case-insensitively: a logical disk
                        // "E:" and a path root "e:\" match because both start with "e".
                        var isSameDrive = string.Compare(name, 0, pathRoot, 0, 1, true) == 0;

                        if (isSameDrive)
                        {
                            return disk.GetPropertyValue(WQL_SERIAL_NUMBER).ToString();
                        }
                    }
                }
                finally
                {
                    enumer?.Dispose();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the name of the first logical disk on the specified disk drive.
        /// </summary>
        /// <param name="drive">The disk drive.</param>
        /// <returns></returns>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        private string GetLogicalDiskName(ManagementObject drive)
        {
            try
            {
                // Walks two WMI associations, disk drive to partitions and partition to logical
                // disks, and returns the Name of the first logical disk found, e.g. "E:"; a
                // partition without a logical disk moves on to the next partition.
                var partitionQuery = string.Concat("Associators of {Win32_DiskDrive.DeviceID='", drive.Properties["DeviceID"].Value.ToString(), "'}where AssocClass=Win32_DiskDriveToDiskPartition");
                var partitionSearcher = new ManagementObjectSearcher(partitionQuery);
                // InfiniteTimeout lets each associator query wait as long as WMI needs instead of
                // giving up after a time limit.
                partitionSearcher.Options.Timeout = ManagementOptions.InfiniteTimeout;

                var partitionEnumerator = partitionSearcher.Get().GetEnumerator();
                try
                {
                    while (partitionEnumerator.MoveNext())
                    {
                        var partition = (ManagementObject)partitionEnumerator.Current;
                        var logicalDiskQuery = string.Concat("Associators of {Win32_DiskPartition.DeviceID='", partition.Properties["DeviceID"].Value.ToString(), "'} where AssocClass=Win32_LogicalDiskToPartition");
                        var logicalDiskSearcher = new ManagementObjectSearcher(logicalDiskQuery);
                        logicalDiskSearcher.Options.Timeout = ManagementOptions.InfiniteTimeout;
                        // Writes each partition's DeviceID and BootPartition to the console; if
                        // either value is null, ToString throws and the outer catch ends the walk
                        // with an empty result.
                        Console.WriteLine("DeviceID: {0}  BootPartition: {1}", partition.Properties["DeviceID"].Value.ToString(), partition.Properties["BootPartition"].Value.ToString());

                        var logicalDiskEnumerator = logicalDiskSearcher.Get().GetEnumerator();
                        try
                        {
                            while (logicalDiskEnumerator.MoveNext())
                            {
                                var logicalDisk = logicalDiskEnumerator.Current;
                                var name = logicalDisk.Properties[WQL_NAME].Value.ToString();
                                return name;
                            }
                        }
                        finally
                        {
                            logicalDiskEnumerator?.Dispose();
                        }
                    }
                }
                finally
                {
                    partitionEnumerator?.Dispose();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        private Queue SelectNetworkAdapterManagementObjects()
        {
            // Copies each adapter into a Queue before the searcher is disposed, so callers can
            // enumerate after the WMI query is closed; a failed query returns an empty or partly
            // filled queue.
            var mObjectCollection = new Queue();

            try
            {
                var wmiQuery = WQL_SELECT_NETWORK_ADAPTER;

                var wmiConnectionQuery = new SelectQuery(wmiQuery);

                using var wmiConnectionSearcher = new ManagementObjectSearcher(wmiConnectionQuery);
                {
                    var enumer = wmiConnectionSearcher.Get().GetEnumerator();
                    try
                    {
                        while (enumer.MoveNext())
                        {
                            var mObject = (ManagementObject)enumer.Current;
                            mObjectCollection.Enqueue(mObject);
                        }
                    }
                    finally
                    {
                        enumer?.Dispose();
                    }
                }
            }
            catch
            {
            }
            return mObjectCollection;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        private String GetProp_IgnoreCase(ManagementObject adapter, string propertyName)
        {
            // Returns the property as a string, or empty when the object is null, the property is
            // missing or null, or its value is not a string, in which case the cast throws and is
            // caught.
            var result = string.Empty;

            try
            {
                var property = (adapter == null) ? null : adapter.GetPropertyValue(propertyName);

                result = (property == null) ? string.Empty : (string)property;
            }
            catch
            {
                result = string.Empty;
            }

            return result;
        }

        #region IQlmHardware Members

        /// <summary>
        /// Checks the specified identifier against the first set of rejection lists.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        public bool IsValidIdentifier1(string identifier)
        {
            // Rejects null, whitespace and values of two characters or fewer, then the first
            // rejection set, then the caller-set exceptions; "ab" fails the length test and "none"
            // fails the prefix test.
            var isValid = true;

            try
            {
                if (string.IsNullOrWhiteSpace(identifier))
                {
                    return false;
                }

                // Every comparison below runs on this lowercased copy, and IsNotInExceptions
                // receives it as well.
                identifier = identifier.ToLower().ToLowerInvariant();
                if (!(identifier.Length > 2))
                {
                    return false;
                }

                foreach (var s in invalidUniqueSystemIdentifiersStartsWith1)
                {
                    if (identifier.StartsWith(s))
                        return false;
                }

                foreach (var s in invalidUniqueSystemIdentifiersContains1)
                {
                    if (identifier.Contains(s.ToLowerInvariant()))
                        return false;
                }

                // Compared case-insensitively against the whole identifier; the list starts empty.
                foreach (var s in invalidUniqueSystemIdentifiersExactMatch1)
                {
                    if (String.Compare(s, identifier, true) == 0)
                        return false;
                }
            }
            catch
            {
            }

            // Also reached when a check above threw, because the catch falls through to this line.
            isValid = this.IsNotInExceptions(identifier);

            if (isValid == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the specified identifier with IsValidIdentifier1 and against the second set of rejection lists.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        public bool IsValidIdentifier2(string identifier)
        {
            try
            {
                // The caller's identifier passes through IsValidIdentifier1 first; the prefix and
                // substring checks below then run on the value as passed, while the exact-match
                // check ignores case.
                if (!this.IsValidIdentifier1(identifier))
                {
                    return false;
                }

                foreach (var s in invalidUniqueSystemIdentifiersStartsWith2)
                {
                    if (identifier.StartsWith(s))
                        return false;
                }

                foreach (var s in invalidUniqueSystemIdentifiersContains2)
                {
                    if (identifier.Contains(s))
                        return false;
                }

                foreach (var s in invalidUniqueSystemIdentifiersExactMatch2)
                {
                    if (String.Compare(s, identifier, true) == 0)
                        return false;
                }
            }
            catch
            {
            }

            // Also reached when a check above throws, so an exception in the second set counts as
            // accepted.
            return true;
        }

        /// <summary>
        /// Rejects the identifier when it contains any exception entry as a substring, so with
        /// exceptions "abc,def" the value "xxabcxx" is rejected; with no exceptions set it accepts
        /// everything.
        /// </summary>
        private bool IsNotInExceptions(string identifier)
        {
            try
            {
                if (exceptionsUniqueSystemIdentifiers != null)
                {
                    foreach (var arg in exceptionsUniqueSystemIdentifiers)
                    {
                        // An empty entry, as produced by "abc,,def", is contained in every string
                        // and so rejects every identifier.
                        if (identifier.ToLowerInvariant().Contains(arg))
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
        /// Gets or sets a comma separated list of values that IsValidIdentifier1 checks unique system identifiers against.
        /// </summary>
        /// <value>
        /// The unique system identifier exceptions.
        /// </value>
        public string UniqueSystemIdentifierExceptions
        {
            get
            {
                return this.exceptionsUniqueSystemIdentifiersCsv;
            }
            set
            {
                // A null or empty value is ignored, so the previous list stays in force and cannot
                // be cleared through this setter.
                var isValid = !string.IsNullOrEmpty(value);
                if (isValid)
                {
                    this.exceptionsUniqueSystemIdentifiersCsv = value;

                    // Entries are split on commas and only lowercased, never trimmed, so "abc,
                    // def" stores " def" with its leading space as part of the match text.
                    var split = value.Split(',', StringSplitOptions.None);
                    exceptionsUniqueSystemIdentifiers = new List<string>();

                    foreach (var s in split)
                    {
                        exceptionsUniqueSystemIdentifiers.Add(s.ToLower());
                    }
                }
            }
        }

        /// <summary>
        /// Gets the first valid unique system identifier, checking container, virtual machine, motherboard,
        /// system enclosure, BIOS, computer system, volume, MAC address and finally the computer name.
        /// </summary>
        public string GetUniqueSystemIdentifier1()
        {
            // Tries sources in a fixed order and returns the first that passes IsValidIdentifier1,
            // so later sources are read only when earlier ones are rejected; only the MAC address
            // and machine name remain at the end.
            string result = string.Empty;

            var isRunningInDockerContainer = this.RunningInDockerContainer();
            if (isRunningInDockerContainer)
            {
                // Inside a Docker container the machine name is returned as is, without validation
                // or lowercasing.
                result = this.GetMachineName();

                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }

            var runningOnVM = this.RunningOnVM();
            if (runningOnVM)
            {
                // On a detected virtual machine the BIOS serial from GetBiosUuid is tried before
                // any other source.
                result = this.GetBiosUuid();

                if (this.IsValidIdentifier1(result))
                {
                    return result;
                }
            }

            // The motherboard, enclosure, BIOS and computer-system readers already return values
            // with spaces stripped and lowercased, so each is returned exactly as read.
            result = this.GetMotherBoardSerialNumber();
            if (this.IsValidIdentifier1(result))
            {
                return result;
            }

            result = this.GetSystemEnclosureSerialNumber();
            if (this.IsValidIdentifier1(result))
            {
                return result;
            }

            result = this.GetBIOSSerialNumber();
            if (this.IsValidIdentifier1(result))
            {
                return result;
            }

            result = this.GetComputerSystemSerialNumber();
            if (this.IsValidIdentifier1(result))
            {
                return result;
            }

            result = this.GetFirstVolumeSerialNumber();
            if (this.IsValidIdentifier1(result))
            {
                return result.ToLowerInvariant();
            }

            // The machine name is the final fallback and is returned lowercased without being
            // validated, so this method never rejects it.
            result = this.GetFirstMACAddress();
            if (!this.IsValidIdentifier1(result))
            {
                result = this.GetMachineName();
            }

            return result.ToLowerInvariant();
        }

        /// <summary>
        /// Combines the valid identifiers selected by the license binding flags, separated by "::".
        /// </summary>
        /// <param name="licenseBinding">The license binding.</param>
        /// <returns></returns>
        public string GetUniqueCombinedSystemIdentifier(int licenseBinding)
        {
            // Each set bit adds its source when valid, always followed by "::", in the fixed order
            // 16, 8, 64, 128, 256, 4, 2, 1. Bits 8 and 1 (value 9) with motherboard "ab12cd" and
            // machine "PC1" give "ab12cd::pc1::"; with no valid source the result is empty.
            var result = string.Empty;
            var separator = "::";
            var identifier = string.Empty;

            if ((licenseBinding & 16) == 16)
            {
                identifier = this.GetBiosUuid();

                if (this.IsValidIdentifier2(identifier))
                {
                    result += identifier;
                    result += separator;
                }
            }

            if ((licenseBinding & 8) == 8)
            {
                identifier = this.GetMotherBoardSerialNumber();

                // The motherboard serial is checked only against the first rejection set, while
                // every other source in this method uses IsValidIdentifier2.
                if (this.IsValidIdentifier1(identifier))
                {
                    result += identifier;
                    result += separator;
                }
            }

            if ((licenseBinding & 64) == 64)
            {
                identifier = this.GetSystemEnclosureSerialNumber();

                if (this.IsValidIdentifier2(identifier))
                {
                    result += identifier;
                    result += separator;
                }
            }

            if ((licenseBinding & 128) == 128)
            {
                // Bits 16 and 128 both read Win32_BIOS SerialNumber, 16 keeping spaces and 128
                // removing them, so with both set the same serial can appear twice.
                identifier = this.GetBIOSSerialNumber();

                if (this.IsValidIdentifier2(identifier))
                {
                    result += identifier;
                    result += separator;
                }
            }

            if ((licenseBinding & 256) == 256)
            {
                identifier = this.GetComputerSystemSerialNumber();

                if (this.IsValidIdentifier2(identifier))
                {
                    result += identifier;
                    result += separator;
                }
            }

            if ((licenseBinding & 4) == 4)
            {
                identifier = this.GetFirstVolumeSerialNumber();

                if (this.IsValidIdentifier2(identifier))
                {
                    result += identifier;
                    result += separator;
                }
            }

            if ((licenseBinding & 2) == 2)
            {
                identifier = this.GetFirstMACAddress();

                if (this.IsValidIdentifier2(identifier))
                {
                    result += identifier;
                    result += separator;
                }
            }

            if ((licenseBinding & 1) == 1)
            {
                identifier = this.GetMachineName();

                if (this.IsValidIdentifier2(identifier))
                {
                    result += identifier;
                    result += separator;
                }
            }

            // Lowercasing happens once at the end, which is also where the MAC address and machine
            // name are lowercased.
            return result.ToLowerInvariant();
        }

        /// <summary>
        /// Gets the unique system identifier. See GetUniqueSystemIdentifierEx2.
        /// </summary>
        public string GetUniqueSystemIdentifier2()
        {
            // Discards the decision log and uses every binding.
            var result = this.GetUniqueSystemIdentifierEx2(out _);
            return result;
        }

        /// <summary>
        /// Gets the unique system identifier using all license binding sources.
        /// </summary>
        /// <param name="decisionLog">The decision log.</param>
        public string GetUniqueSystemIdentifierEx2(out string decisionLog)
        {
            var result = this.GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding.All, out decisionLog);
            return result;
        }

        /// <summary>
        /// Gets the first valid unique system identifier from the sources selected by the license binding,
        /// logging each decision.
        /// </summary>
        /// <param name="combinedLicenseBinding">The combined license binding.</param>
        /// <param name="decisionLog">The decision log.</param>
        public string GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding combinedLicenseBinding, out string decisionLog)
        {
            // Checks sources in the order Docker (512), VM BIOS serial (16), motherboard (8),
            // enclosure (64), BIOS (128), computer system (256), volume (4), MAC (2) and machine
            // name (1), skipping any whose bit is clear, and returns the first that passes
            // IsValidIdentifier2. Each step appends a sentence to the decision log.
            var result = String.Empty;
            decisionLog = string.Empty;
            var logBuilder = new StringBuilder();
            // The enum is treated as a bit mask, so a value of 24 (16 | 8) tries only the VM BIOS
            // serial and then the motherboard.
            var licenseBinding = (int)combinedLicenseBinding;

            try
            {
                var isDockerContainersSupported = (licenseBinding & 512) == 512;

                if (isDockerContainersSupported)
                {
                    var isRunning = this.RunningInDockerContainer();

                    if (isRunning)
                    {
                        result = this.GetMachineName();

                        bool isValid = !string.IsNullOrEmpty(result);

                        if (isValid)
                        {
                            // The Docker machine name is returned without validation or
                            // lowercasing; the finally block still copies this log entry into
                            // decisionLog.
                            logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Using DockerContainer SN: {0}. ", result);
                            return result;
                        }
                    }
                    else
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Not running in DockerContainer. ");
                    }
                }

                var isVM = (licenseBinding & 16) == 16;

                if (isVM)
                {
                    var isRunning = this.RunningOnVM();

                    if (isRunning)
                    {
                        // Only reached on a detected virtual machine; on physical hardware bit 16
                        // adds only a "Not running in VM" log entry.
                        result = this.GetBiosUuid();

                        var isValidUUID = this.IsValidIdentifier2(result);

                        if (isValidUUID == false)
                        {
                            logBuilder.AppendFormat("GetUniqueSystemIdentifier2: VM BIOS UUID rejected: {0}. ", result);
                        }
                        else
                        {
                            logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Detected VM - Extracted BiosUUID: {0}. ", result);
                            return result;
                        }
                    }
                    else
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Not running in VM. ");
                    }
                }

                var isValidMotherboardSerialNumber = (licenseBinding & 8) == 8;

                if (isValidMotherboardSerialNumber)
                {
                    string dataError;

                    // dataError carries any WMI exception message into the log entry, so the log
                    // shows both the rejected value and the query error.
                    result = this.GetMotherBoardSerialNumberEx(out dataError);

                    var isValidSN = this.IsValidIdentifier2(result);

                    if (isValidSN == false)
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Motherboard SN rejected: {0}. Error: {1}", result, dataError);
                    }
                    else
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted Motherboard SN: {0}.", result);
                        return result;
                    }
                }

                var isValidEnclosureSerialNumber = (licenseBinding & 64) == 64;

                if (isValidEnclosureSerialNumber)
                {
                    string dataError;

                    result = this.GetSystemEnclosureSerialNumberEx(out dataError);

                    var isValidSN = this.IsValidIdentifier2(result);

                    if (isValidSN == false)
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: System Enclosure SN rejected: {0}. Error: {1}", result, dataError);
                    }
                    else
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted System Enclosure SN: {0}. ", result);
                        return result;
                    }
                }

                var isValidBIOSSerialNumber = (licenseBinding & 128) == 128;

                if (isValidBIOSSerialNumber)
                {
                    string dataError;

                    result = this.GetBIOSSerialNumberEx(out dataError);

                    var isValidSN = this.IsValidIdentifier2(result);

                    if (isValidSN == false)
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: BIOD SN rejected: {0}. Error: {1}", result, dataError);
                    }
                    else
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted BIOS SN: {0}. ", result);
                        return result;
                    }
                }

                var isValidComputerSystemSerialNumber = (licenseBinding & 256) == 256;

                if (isValidComputerSystemSerialNumber)
                {
                    string dataError;

                    result = this.GetComputerSystemSerialNumberEx(out dataError);

                    var isValidSN = this.IsValidIdentifier2(result);

                    if (isValidSN == false)
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Computer System SN rejected: {0}. Error: {1} ", result, dataError);
                    }
                    else
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer System SN: {0}. ", result);
                        return result;
                    }
                }

                var isValidFirstVolumeSerialNumber = (licenseBinding & 4) == 4;

                if (isValidFirstVolumeSerialNumber)
                {
                    result = this.GetFirstVolumeSerialNumber();

                    var isValidSN = this.IsValidIdentifier2(result);

                    if (isValidSN == false)
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: First Volume SN rejected: {0}. ", result);
                    }
                    else
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Volume SN: {0}. ", result);
                        return result.ToLowerInvariant();
                    }
                }

                var isValidMACAddress = (licenseBinding & 2) == 2;

                if (isValidMACAddress)
                {
                    result = this.GetFirstMACAddress();

                    var isValidSN = this.IsValidIdentifier2(result);

                    if (isValidSN == false)
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: First MAC address rejected: {0}. ", result);
                    }
                    else
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Mac Address: {0}. ", result);
                        return result.ToLowerInvariant();
                    }
                }

                var isValidComputerName = (licenseBinding & 1) == 1;

                if (isValidComputerName)
                {
                    // The machine name is not returned early even when valid; it falls through to
                    // the final return like a rejected one, so validation here changes only the
                    // log text.
                    result = this.GetMachineName();

                    var isValidSN = this.IsValidIdentifier2(result);

                    if (isValidSN == false)
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Computer Name rejected: {0}. ", result);
                    }
                    else
                    {
                        logBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer Name: {0}. ", result);
                    }
                }

                // When every selected source is rejected, the last value read is still returned,
                // lowercased; when no selected source was read, the result is empty.
                return result.ToLowerInvariant();
            }
            finally
            {
                // The finally block assigns the log on every exit, including the early returns
                // above and any exception thrown by a reader.
                decisionLog = logBuilder.ToString();
            }
        }

        /// <summary>
        /// Returns whether the process runs as a UWP app. Always returns false.
        /// </summary>
        public bool IsRunningAsUwp()
        {
            var result = false;

            return result;
        }

        #endregion

        /// <summary>
        /// Adds an invalid unique system identifier prefix.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        public void AddInvalidUniqueSystemIdentifiers(string identifier)
        {
            // The value becomes a prefix in the first rejection set and affects every later
            // IsValidIdentifier1 and IsValidIdentifier2 call on this instance; identifiers are
            // lowercased before comparing, so only a lowercase prefix can ever match.
            var isValid = !string.IsNullOrEmpty(identifier);

            if (isValid)
            {
                try
                {
                    invalidUniqueSystemIdentifiersStartsWith1.Add(identifier);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Determines whether the process runs in a Docker container, as declared by the
        /// QLM_RUNNING_IN_DOCKER_CONTAINER environment variable.
        /// </summary>
        /// <returns></returns>
        public bool RunningInDockerContainer()
        {
            var result = false;

            // bool.Parse accepts "true" or "false" in any case, with surrounding spaces; anything
            // else, such as "1" or "yes", throws and is treated as false.
            var environmentVariable = Environment.GetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER");

            var hasEnvVariableAccess = string.IsNullOrEmpty(environmentVariable) == false;

            if (hasEnvVariableAccess)
            {
                try
                {
                    result = bool.Parse(environmentVariable);
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Returns whether the ip address belongs to the specified subnet (CIDR notation).
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="subnetMask">The subnet mask.</param>
        public bool IsInSubnet(string ipAddress, string subnetMask)
        {
            var validSubnet = false;
            try
            {
                // Any parse failure, a subnet text without "/", or a prefix too long for the
                // address throws and is caught, so the method returns false.
                var address = IPAddress.Parse(ipAddress);
                var network = IPAddress.Parse(subnetMask.Split('/')[0]);
                var prefix = int.Parse(subnetMask.Split('/')[1]);

                byte[] ip1 = address.GetAddressBytes();
                byte[] ip2 = network.GetAddressBytes();

                // An IPv4 address tested against an IPv6 network, 4 bytes against 16, throws here
                // and therefore also returns false.
                if (ip1.Length != ip2.Length)
                    throw new ArgumentException("Length of IP address and subnet mask do not match.");

                int byteCount = prefix / 8;
                for (int b = 0; b < byteCount; b++)
                {
                    if (ip1[b] != ip2[b])
                        return false;
                }

                int remainder = prefix % 8;

                if (remainder > 0)
                {
                    int mask = 255 << (8 - remainder);

                    if ((ip1[byteCount] & mask) != (ip2[byteCount] & mask))
                        return false;
                }

                validSubnet = true;
            }
            catch
            {
            }

            return validSubnet;
        }

        /// <summary>
        /// Returns the whole response body, or an empty string on any failure, so callers cannot
        /// tell a failed request from an empty body.
        /// </summary>
        private string DownloadString(string url)
        {
            try
            {
                var wc = new WebClient();
                using var stream = wc.OpenRead(url);
                using var reader = new StreamReader(stream);
                return reader.ReadToEnd();
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the country code of the specified IP address from a geolocation service such as ipstack.
        /// Specify your API key and service Url.
        /// </summary>
        /// <param name="serviceUrl">The service URL.</param>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="apiKey">The API key.</param>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        public string GetGeographicLocation(string serviceUrl, string ipAddress, string apiKey, out string json)
        {
            json = string.Empty;

            if (!string.IsNullOrEmpty(serviceUrl) && !string.IsNullOrEmpty(ipAddress))
            {
                try
                {
                    // Builds serviceUrl, "/", ipAddress, then "?access_key=" and apiKey into one
                    // request address.
                    string url = string.Format("{0}/{1}?access_key={2}", serviceUrl, ipAddress, apiKey);
                    // json keeps the raw response for the caller even when the parse or the
                    // success check below fails.
                    json = this.DownloadString(url);

                    var hasJson = !string.IsNullOrEmpty(json);

                    if (hasJson)
                    {
                        var jsonDoc = JsonNode.Parse(json);

                        // The response must carry a true "success" member; a missing or
                        // non-boolean one throws in the cast and is caught, giving an empty
                        // string.
                        if (jsonDoc != null && (bool)jsonDoc["success"])
                        {
                            // A response without "country_code" throws here, and the method then
                            // returns an empty string.
                            var country = jsonDoc["country_code"].ToString();

                            var region = country;

                            return region;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return string.Empty;
        }
    }
}
