using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.IO; // Stream
using System.Management; // Required to get hardware identifiers
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Text;
using System.Text.Json.Nodes;

using Microsoft.Win32;

namespace QlmLicenseLib
{
    /// <summary>
    /// Exposed to COM under a fixed Guid and ProgId. Changing either breaks existing COM clients.
    /// </summary>
    [Serializable]
    [Guid("81E3115F-9F8C-47C8-9AB6-2DA6F317CF01")]
    [ProgId("Bratelor.QlmHardware")]
    [ComVisible(true)]
    public class QlmHardware : IQlmHardware
    {
        public QlmHardware()
        {
            // Level-1 lists are used by both validity checks. Level-2 lists only by
            // IsValidIdentifier2.
            invalidUniqueSystemIdentifiersStartsWith1 = new List<string>
            {
                "base",
                "none",
                "not",
                "invalid",
                "to be filled",
                "type2",
                "default",
                "tobefilled",
            };

            // Level-1 substrings reject common placeholder serials.
            invalidUniqueSystemIdentifiersContains1 = new List<string>
            {
                "12345678",
                "XXXXXXXX",
                "NULL",
            };

            // This list starts empty. Nothing shown adds to it.
            invalidUniqueSystemIdentifiersExactMatch1 = new List<string>();

            // Level-2 prefixes reject common placeholder serials.
            invalidUniqueSystemIdentifiersStartsWith2 = new List<string>
            {
                "n/a",
                "oemchassisserialnumber",
                "00000000",
                "xxxxxxxx"
            };

            // Level-2 substrings reject common placeholder serials.
            invalidUniqueSystemIdentifiersContains2 = new List<string>
            {
                "xxxxxxxx",
                "null",
                "defaultstring",
            };

            // Level-2 exact matches reject whole placeholder values.
            invalidUniqueSystemIdentifiersExactMatch2 = new List<string>
            {
                "oem",
                "chassisserialnumber",
                "serial#",
                "0"
            };
        }

        #region System Info

        /// <summary>
        /// All system queries use this namespace.
        /// </summary>
        private const string WQL_ROOT_CIMV2 = @"root\CIMV2";
        private const string WQL_SELECT_COMPUTER_SYSTEM = "SELECT * FROM Win32_ComputerSystem";
        private const string WQL_SELECT_OPERATING_SYSTEM = "SELECT * FROM Win32_OperatingSystem";
        private const string WQL_MANUFACTURER = "Manufacturer";
        private const string WQL_MICROSOFT = "microsoft";
        private const string WQL_VMWARE = "vmware";
        private const string WQL_MODEL = "Model";
        private const string WQL_VIRTUALBOX = "virtualbox";

        /// <summary>
        /// Determines if this application is running on any supported Virtual Machine (many virtual machines are supported)
        /// </summary>
        /// <returns>true if running on a virtual machine, else false.</returns>
        public bool RunningOnVM()
        {
            bool result = false;

            // Every check is Windows-only. On other platforms the machine is reported as not
            // virtual.
            if (OperatingSystem.IsWindows() == false)
            {
                return false;
            }

            try
            {
                // Any WMI failure is swallowed by the catch below, and the machine is then treated
                // as physical.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);

                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject queryObj = (ManagementObject)enumerator.Current;
                        {
                            // Get manufacturer
                            string manufacturer = GetStringProperty(queryObj, WQL_MANUFACTURER).ToLower();

                            // Get model
                            string model = GetStringProperty(queryObj, WQL_MODEL).ToLower();

                            bool manufacturerIsValid = !String.IsNullOrEmpty(manufacturer);

                            // Each vendor test is tried in turn and the loop stops at the first
                            // match. A Microsoft manufacturer counts only when the model also
                            // contains "virtual".
                            if (manufacturerIsValid && manufacturer.Contains(WQL_MICROSOFT))
                            {
                                if (!String.IsNullOrEmpty(model))
                                {
                                    if (model.Contains("virtual"))
                                    {
                                        result = true;
                                    }
                                }
                            }

                            if (result)
                            {
                                break;
                            }

                            if (!String.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_VMWARE))
                            {
                                result = true;
                            }

                            if (result)
                            {
                                break;
                            }

                            if (!String.IsNullOrEmpty(model) && model.Contains(WQL_VIRTUALBOX))
                            {
                                result = true;
                            }

                            if (result)
                            {
                                break;
                            }

                            // A KVM guest is recognised only when the manufacturer says "red hat"
                            // and the model says "kvm".
                            if (!String.IsNullOrEmpty(manufacturer) && !String.IsNullOrEmpty(model))
                            {
                                if (manufacturer.Contains("red hat") && model.Contains("kvm"))
                                {
                                    result = true;
                                }
                            }

                            if (result)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                //if anything goes wrong... it isn't a vm
            }

            // False when no row matches or WMI fails.
            return result;
        }

        public bool RunningOnVMWare()
        {
            bool result = false;

            // Non-Windows platforms are reported as not VMware.
            if (OperatingSystem.IsWindows() == false)
            {
                return false;
            }

            try
            {
                // Only the manufacturer is checked for VMware.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);

                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject queryObj = (ManagementObject)enumerator.Current;
                        {
                            // Get manufacturer
                            string manufacturer = GetStringProperty(queryObj, WQL_MANUFACTURER).ToLower();

                            // GetStringProperty never returns null, so no empty check is needed
                            // before Contains.
                            if (manufacturer.Contains(WQL_VMWARE))
                            {
                                result = true;
                            }

                            if (result)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                //if anything goes wrong... it is not a vm
            }

            // False when no row matches or WMI fails.
            return result;
        }

        public bool RunningOnHyperV()
        {
            bool result = false;

            // Non-Windows platforms are reported as not Hyper-V.
            if (OperatingSystem.IsWindows() == false)
            {
                return false;
            }

            try
            {
                // Hyper-V is recognised by a Microsoft manufacturer together with a "virtual"
                // model.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);

                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject queryObj = (ManagementObject)enumerator.Current;
                        {
                            // Get manufacturer
                            string manufacturer = GetStringProperty(queryObj, WQL_MANUFACTURER).ToLower();

                            // Get model
                            string model = GetStringProperty(queryObj, WQL_MODEL).ToLower();

                            bool manufacturerIsValid = !String.IsNullOrEmpty(manufacturer);

                            if (manufacturerIsValid && manufacturer.Contains(WQL_MICROSOFT))
                            {
                                // The model is never null here, because GetStringProperty returns
                                // an empty string instead.
                                if (model.Contains("virtual"))
                                {
                                    result = true;
                                }
                            }
                        }

                        if (result)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //if anything goes wrong... it is not a vm
            }

            // False when no row matches or WMI fails.
            return result;
        }

        public bool RunningOnVirtualBox()
        {
            bool result = false;

            // Non-Windows platforms are reported as not VirtualBox.
            if (OperatingSystem.IsWindows() == false)
            {
                return false;
            }

            try
            {
                // Only the model is checked for VirtualBox.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);

                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject queryObj = (ManagementObject)enumerator.Current;
                        {
                            // Get model
                            string model = GetStringProperty(queryObj, WQL_MODEL).ToLower();

                            // Only the model is checked, so a VirtualBox guest is found even when
                            // its manufacturer is blank.
                            if (model.Contains(WQL_VIRTUALBOX))
                            {
                                result = true;
                            }
                        }

                        if (result)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //if anything goes wrong... it is not a vm
            }

            // False when no row matches or WMI fails.
            return result;
        }

        public bool RunningOnKVM()
        {
            bool result = false;

            // Non-Windows platforms are reported as not KVM.
            if (OperatingSystem.IsWindows() == false)
            {
                return false;
            }

            try
            {
                // KVM needs both a Red Hat manufacturer and a "kvm" model.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);

                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject queryObj = (ManagementObject)enumerator.Current;
                        {
                            // Get manufacturer
                            string manufacturer = GetStringProperty(queryObj, WQL_MANUFACTURER).ToLower();

                            // Get model
                            string model = GetStringProperty(queryObj, WQL_MODEL).ToLower();

                            if (!String.IsNullOrEmpty(manufacturer) && !String.IsNullOrEmpty(model))
                            {
                                // Both strings must be non-empty before the substring tests are
                                // applied.
                                if (manufacturer.Contains("red hat") && model.Contains("kvm"))
                                {
                                    result = true;
                                }
                            }
                        }

                        if (result)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //if anything goes wrong... it is not a vm
            }

            // False when no row matches or WMI fails.
            return result;
        }

        /// <summary>
        /// Returns if the current app is running remote.
        /// </summary>
        /// <returns>true is running on a terminal service.</returns>
        public bool RunningOnTerminalServer()
        {
            bool result = false;

            try
            {
                // Any failure in the remote-session check is reported as not remote.
                result = ServiceHelper.IsRemoteSession();
            }
            catch
            {
            }

            // False when the session check fails.
            return result;
        }

        /// <summary>
        /// Gets the currently logged in user.
        /// </summary>
        /// <returns>The currently logged in user.</returns>
        public string GetLoggedInUser(out string errorMessage)
        {
            string result = String.Empty;
            // The error message starts empty and is set again after the name is read.
            errorMessage = string.Empty;

            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows())
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                if (principal != null)
                {
                    result = principal.Identity.Name;
                }

                // If the name is empty, errorMessage also ends up empty, because result is copied
                // into it.
                bool success = !String.IsNullOrEmpty(result);
                if (success)
                {
                    errorMessage = String.Empty;
                }
                else
                {
                    errorMessage = result;
                }

                return result;
            }

            return string.Empty;
        }

        public string GetTerminalServerUniqueIdentifier()
        {
            string result = string.Empty;

            // Outside a remote session the identifier is empty.
            bool remoteSession = ServiceHelper.IsRemoteSession();
            if (remoteSession)
            {
                string userName = string.Empty;
                // The client name and session ID come from the remote session. Their formats
                // depend on ServiceHelper.
                string clientName = ServiceHelper.GetClientUserName();
                int sessionID = ServiceHelper.GetSessionID();

                // The user name stays empty on non-Windows platforms.
                if (OperatingSystem.IsWindows())
                {
                    WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    userName = principal.Identity.Name;
                }

                result =
                    sessionID.ToString() + "_" +
                    clientName + "_" +
                    userName;
            }

            // Empty outside a remote session.
            return result;
        }

        /// <summary>
        /// Gets the first CPUID from Win32_Processor.
        /// </summary>
        /// <returns>Returns the first CPUID found, else string.Empty.</returns>
        public string GetFirstCPUID_Obsolete()
        {
            string result = string.Empty;

            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows())
            {
                try
                {
                    // Processor rows are read in enumeration order.
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_SELECT_PROCESSOR);
                    using (var enumerator = searcher.Get().GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject proc = (ManagementObject)enumerator.Current;

                            // The first non-empty processor ID ends the loop.
                            result = GetStringProperty(proc, WQL_PROCESSOR_ID);

                            if (!String.IsNullOrEmpty(result))
                            {
                                break;
                            }
                        }
                    }

                    // Empty when no processor reports an ID.
                    return result;
                }
                catch
                {
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the CPUIDs from Win32_Processor.
        /// </summary>
        /// <returns>Returns the CPUIDs separated by a semi-colon if there are multiple CPUIDs.</returns>
        public string GetCPUIDs_Obsolete()
        {
            string result = string.Empty;

            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows() == false)
            {
                return string.Empty;
            }

            try
            {
                // Every processor row with a non-empty ID is included.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_SELECT_PROCESSOR);
                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject proc = (ManagementObject)enumerator.Current;

                        string cpuid = GetStringProperty(proc, WQL_PROCESSOR_ID);
                        if (String.IsNullOrEmpty(cpuid) == false)
                        {
                            // Multiple processor IDs are joined by semicolons with no trailing
                            // separator.
                            if (!string.IsNullOrEmpty(result))
                            {
                                result += ';';
                            }

                            result += cpuid;
                        }
                    }
                }
            }
            catch
            {
            }

            // Empty when no processor reports an ID.
            return result;
        }

        /// <summary>
        /// Property and query names used by the WMI reads below.
        /// </summary>
        private const string WQL_PROCESSOR_ID = "ProcessorId";
        private const string WQL_SELECT_PROCESSOR = "Select * FROM WIN32_Processor";
        private const string WQL_LOGICAL_DISK = "Win32_LogicalDisk";
        private const string WQL_COMPUTER_SYSTEM_PRODUCT = "ComputerSystemProduct ";
        private const string WQL_NAME = "Name";
        private const string WQL_VOLUME_SERIAL_NUMBER = "VolumeSerialNumber";
        private const string WQL_MAC_ADDRESS = "MACAddress";
        private const string WQL_SELECT_BIOS = "Select * FROM Win32_BIOS";
        private const string WQL_SERIAL_NUMBER = "SerialNumber";
        private const string WQL_SELECT_BASEBOARD = "Select * FROM Win32_Baseboard";
        /// <summary>
        /// Adapters whose connection status is null are excluded, so the first address comes from a
        /// connected or configurable adapter.
        /// </summary>
        private const string WQL_SELECT_NETWORK_ADAPTER = "select * from Win32_NetworkAdapter where NetConnectionStatus <> null";

        /// <summary>
        /// Gets the first logical volume serial number of a local, removable, CD or unknown drive.
        /// </summary>
        /// <returns>Returns a string value containing the first logical volume serial number</returns>
        public string GetFirstVolumeSerialNumber()
        {
            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows() == false)
            {
                return string.Empty;
            }

            try
            {
                ManagementScope scope = new ManagementScope(@"\\localhost\ROOT\CIMV2");
                // Drive types 0, 1, 3 and 5 cover unknown, no-root-directory, local and CD drives.
                // Network and RAM drives are excluded.
                ObjectQuery query = new ObjectQuery(@"SELECT * FROM Win32_LogicalDisk Where DriveType = 0 or DriveType = 1 or DriveType = 3 Or DriveType = 5");

                ManagementObjectSearcher objSearcher = new ManagementObjectSearcher(scope, query);

                using (var searcherObj = objSearcher.Get().GetEnumerator())
                {
                    while (searcherObj.MoveNext())
                    {
                        ManagementObject inst = (ManagementObject)searcherObj.Current;
                        try
                        {
                            string name = GetStringProperty(inst, WQL_NAME);
                            if (!string.IsNullOrEmpty(name))
                            {
                                string serial = GetStringProperty(inst, WQL_VOLUME_SERIAL_NUMBER);
                                if (String.IsNullOrEmpty(serial) == false)
                                {
                                    // The first named disk with a serial wins. Enumeration order
                                    // therefore decides which volume is chosen.
                                    return serial.ToUpper();
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }

            // Empty when no matching disk has a serial.
            return string.Empty;
        }

        /// <summary>
        /// Gets the volume serial number of the first named logical disk.
        /// </summary>
        /// <returns>Returns the volume serial number of the first named logical disk, else string.Empty.</returns>
        string GetFirstVolumeSerialNumberFromLogicalDisks()
        {
            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows())
            {
                try
                {
                    // Every logical disk is enumerated, regardless of drive type.
                    ManagementClass mc = new ManagementClass(WQL_LOGICAL_DISK);
                    ManagementObjectCollection moc = mc.GetInstances();

                    foreach (ManagementObject mo in moc)
                    {
                        string name = GetStringProperty(mo, WQL_NAME);
                        if (String.IsNullOrEmpty(name) == false)
                        {
                            string serial = GetStringProperty(mo, WQL_VOLUME_SERIAL_NUMBER);
                            if (String.IsNullOrEmpty(serial) == false)
                            {
                                // Unlike GetFirstVolumeSerialNumber, this does not filter by drive
                                // type and returns the serial without upper-casing.
                                return serial;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // Empty when no named disk has a serial.
            return string.Empty;
        }

        /// <summary>
        /// Gets the volume serial number of the drive specified
        /// </summary>
        /// <param name="volumeName">The drive that you want the volume serial number from.</param>
        /// <returns>Returns the volume serial number of the drive specified.</returns>
        public string GetVolumeSerialNumber(string volumeName)
        {
            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows())
            {
                try
                {
                    // Every logical disk is enumerated to find the named one.
                    ManagementClass mc = new ManagementClass(WQL_LOGICAL_DISK);
                    ManagementObjectCollection moc = mc.GetInstances();

                    foreach (ManagementObject mo in moc)
                    {
                        string name = GetStringProperty(mo, WQL_NAME);
                        // Matching is case-insensitive, so "c:" finds "C:". An unmatched name
                        // gives an empty string.
                        bool valueIsValid = (String.Compare(name, volumeName, true) == 0);
                        if (valueIsValid == false)
                        {
                            continue;
                        }

                        // The first disk whose name matches ends the loop, even if its serial is
                        // empty.
                        return GetStringProperty(mo, WQL_VOLUME_SERIAL_NUMBER);
                    }
                }
                catch
                {
                }
            }

            // Empty when no disk has the given name.
            return string.Empty;
        }

        /// <summary>
        /// Gets the SMBIOS UUID if available.
        /// </summary>
        /// <returns>Returns the SMBIOS UUID if available, else it returns string.Empty.</returns>
        public string GetSMBiosUUID()
        {
            string result = string.Empty;
            // The scope targets the local machine.
            string machineName = "localhost";

            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows() == false)
            {
                return string.Empty;
            }

            try
            {
                // A null ConnectionOptions connects with the current credentials.
                ManagementScope ms = new ManagementScope(string.Format("\\\\{0}\\root\\CIMV2", machineName), (ConnectionOptions)null);

                ObjectQuery objQuery = new ObjectQuery("SELECT UUID FROM Win32_ComputerSystemProduct");

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(ms, objQuery);

                ms.Connect();

                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    // The loop keeps the UUID of the last row, not the first. A null UUID throws
                    // on ToString and the catch leaves the last value read.
                    while (enumerator.MoveNext())
                    {
                        ManagementObject wmi_HD = (ManagementObject)enumerator.Current;
                        result = wmi_HD["UUID"].ToString();
                    }
                }
            }
            catch
            {
            }

            // Upper-casing keeps the UUID stable for comparison with values stored in upper case.
            return result.ToUpper();
        }

        /// <summary>
        /// Gets a string value containing the first MAC Address
        /// </summary>
        /// <returns>Returns a string value containing the first MAC Address.</returns>
        public string GetFirstMACAddress()
        {
            string result;

            // Separators are kept, as in "00:1A:2B:3C:4D:5E".
            result = GetFirstMACAddress(false);

            return result;
        }

        /// <summary>
        /// Gets a string value containing the first MAC Address.
        /// </summary>
        /// <param name="stripSeparator"><para>true to leave out the separator; otherwise false.</para></param>
        /// <returns>Returns a string value containing the first MAC Address. If stripSeparator is false, the MAC Address keeps its separators, else the format is HHHHHHHHHHHH.</returns>
        public string GetFirstMACAddress(bool stripSeparator)
        {
            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows() == false)
            {
                return string.Empty;
            }

            try
            {
                Queue moc = GetFirstMACAddressQueue();

                // Both ":" and "-" are removed, so "00-1A-2B-3C-4D-5E" becomes "001A2B3C4D5E".
                string[] seperators = new[] { ":", "-" };

                // The first adapter with a non-empty MAC address wins.
                foreach (var mo in moc)
                {
                    try
                    {
                        var queryObj = (ManagementObject)mo;
                        string result = GetStringProperty(queryObj, WQL_MAC_ADDRESS);
                        if (String.IsNullOrEmpty(result) == false)
                        {
                            // Separators are removed only when requested.
                            if (stripSeparator)
                            {
                                result = StripSeparators(result, seperators);
                            }

                            return result;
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

            // Empty when no adapter reports a MAC address.
            return string.Empty;
        }

        /// <summary>
        /// Collects every adapter row so the MAC readers can scan them in order.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private Queue GetFirstMACAddressQueue()
        {
            // The queue holds adapters in WMI enumeration order. Callers take the first one with a
            // MAC address.
            Queue result = new Queue();

            // Query failures leave the queue empty, so callers see no adapters.
            try
            {
                string query = WQL_SELECT_NETWORK_ADAPTER;
                SelectQuery selectQuery = new SelectQuery(query);

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(selectQuery))
                {
                    using (var enumerator = searcher.Get().GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject queryObj = (ManagementObject)enumerator.Current;
                            result.Enqueue(queryObj);
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Returns the input with every given separator removed.
        /// </summary>
        private string StripSeparators(string msg, string[] separators)
        {
            try
            {
                // Each separator is removed in turn. Other characters stay.
                foreach (var sSeparator in separators)
                {
                    msg = msg.Replace(sSeparator, "");
                }
            }
            catch
            {
            }

            return msg;
        }

        /// <summary>
        /// Gets all the MAC Addresses.
        /// </summary>
        /// <returns>Returns a semicolon separated list of MAC Addresses.</returns>
        public string GetMACAddresses()
        {
            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows())
            {
                // Separators are kept in each address.
                return GetMACAddresses(false);
            }

            return string.Empty;
        }

        /// <summary>
        /// Joins every non-empty MAC address with semicolons.
        /// </summary>
        public string GetMACAddresses(bool stripSeparator)
        {
            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows() == false)
            {
                return string.Empty;
            }

            string result = string.Empty;
            try
            {
                Queue moc = GetFirstMACAddressQueue();

                string[] seperators = new[] { ":", "-" };

                // Every adapter with a non-empty MAC address is included, in enumeration order.
                foreach (var mo in moc)
                {
                    try
                    {
                        var queryObj = (ManagementObject)mo;
                        string valMACAddress = GetStringProperty(queryObj, WQL_MAC_ADDRESS);
                        if (String.IsNullOrEmpty(valMACAddress) == false)
                        {
                            // A semicolon is added only between values, never before the first or
                            // after the last.
                            if (!string.IsNullOrEmpty(result))
                            {
                                result += ';';
                            }

                            // Separators are removed only when requested.
                            if (stripSeparator)
                            {
                                valMACAddress = StripSeparators(valMACAddress, seperators);
                            }

                            result += valMACAddress;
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

            // Empty when no adapter reports a MAC address.
            return result;
        }

        /// <summary>
        /// Gets the BIOS UUID.
        /// </summary>
        /// <returns>Returns the BIOS UUID if not empty.  If empty, an empty string is returned.</returns>
        public string GetBiosUuid()
        {
            string result = string.Empty;

            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows() == false)
            {
                return string.Empty;
            }

            try
            {
                // Rows are read until one has a non-empty serial.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_SELECT_BIOS);

                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject proc = (ManagementObject)enumerator.Current;

                        // Despite the method name, this reads the Win32_BIOS SerialNumber
                        // property.
                        result = GetStringProperty(proc, WQL_SERIAL_NUMBER);

                        if (String.IsNullOrEmpty(result) == false)
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            return result.ToUpper();
        }

        /// <summary>
        /// Gets the Motherboard Serial Number if available.
        /// </summary>
        /// <returns>Returns the Motherboard Serial Number if available, else it returns string.Empty.</returns>
        public string GetMotherBoardSerialNumber()
        {
            string result = string.Empty;

            // The error message is discarded; use the Ex method to get it.
            string serialNumber = GetMotherBoardSerialNumberEx(out result);

            return serialNumber;
        }

        /// <summary>
        /// Gets the Motherboard Serial Number if available.
        /// </summary>
        /// <param name="errorMessage">If the method returns string.empty, then this will have more information.</param>
        /// <returns>Returns the Motherboard Serial Number if available, else it returns string.Empty.</returns>
        public string GetMotherBoardSerialNumberEx(out string errorMessage)
        {
            string serialNumber = string.Empty;

            // Non-Windows platforms get an explanatory message and an empty serial.
            if (OperatingSystem.IsWindows() == false)
            {
                // The message names the method so callers can tell which read failed.
                errorMessage = "GetMotherBoardSerialNumber: Unsupported operating system.";
                return string.Empty;
            }

            errorMessage = String.Empty;
            try
            {
                // Rows are read until one has a non-empty serial.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_SELECT_BASEBOARD);
                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject proc = (ManagementObject)enumerator.Current;
                        serialNumber = GetStringProperty(proc, WQL_SERIAL_NUMBER);

                        // The first non-empty serial is kept. It is upper-cased and its spaces
                        // removed, so "ab 12" becomes "AB12".
                        if (string.IsNullOrEmpty(serialNumber) == false)
                        {
                            serialNumber = serialNumber.ToUpper();
                            serialNumber = serialNumber.Replace(" ", String.Empty);

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the message is passed back and the return value stays empty or keeps
                // any value already read.
                errorMessage = ex.Message;
            }

            // Empty when no baseboard reports a serial.
            return serialNumber;
        }

        /// <summary>
        /// Gets the System Enclosure Drawer Serial Number if available.
        /// </summary>
        /// <returns>Returns the System Enclosure Drawer Serial Number if available, else it returns string.Empty.</returns>
        public string GetSystemEnclosureSerialNumber()
        {
            string result = string.Empty;
            // The error message is discarded; use the Ex method to get it.
            return GetSystemEnclosureSerialNumberEx(out result);
        }

        /// <summary>
        /// Gets the System Enclosure Drawer Serial Number if available.
        /// </summary>
        /// <param name="errorMessage">If the method returns string.empty, then this will have more information.</param>
        /// <returns>Returns the System Enclosure Drawer Serial Number if available, else it returns string.Empty.</returns>
        public string GetSystemEnclosureSerialNumberEx(out string errorMessage)
        {
            string serialNumber = string.Empty;

            // Non-Windows platforms get an explanatory message and an empty serial.
            if (OperatingSystem.IsWindows() == false)
            {
                // The message names the method so callers can tell which read failed.
                errorMessage = "GetSystemEnclosureSerialNumberEx: operating system not sipported. ";
                return string.Empty;
            }

            errorMessage = string.Empty;
            try
            {
                // Rows are read until one has a non-empty serial.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * FROM Win32_SystemEnclosure");
                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject proc = (ManagementObject)enumerator.Current;

                        serialNumber = GetStringProperty(proc, WQL_SERIAL_NUMBER);

                        if (String.IsNullOrEmpty(serialNumber) == false)
                        {
                            // The first non-empty serial is kept, upper-cased, with spaces
                            // removed.
                            serialNumber = serialNumber.ToUpper().Replace(" ", String.Empty);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            // Empty when no enclosure reports a serial.
            return serialNumber;
        }

        /// <summary>
        /// Gets BIOS Serial Number.
        /// </summary>
        /// <returns>Returns the BIOS Serial Number if available, else it returns string.Empty.</returns>
        public string GetBIOSSerialNumber()
        {
            string result = string.Empty;
            // The error message is discarded; use the Ex method to get it.
            return GetBIOSSerialNumberEx(out result);
        }

        /// <summary>
        /// Gets the BIOS Serial Number if available.
        /// </summary>
        /// <param name="errorMessage">If the method returns string.empty, then this will have more information.</param>
        /// <returns>Returns the BIOS Serial Number if available, else it returns string.Empty.</returns>
        public string GetBIOSSerialNumberEx(out string errorMessage)
        {
            string serialNumber = String.Empty;

            // Non-Windows platforms get an explanatory message and an empty serial.
            if (OperatingSystem.IsWindows() == false)
            {
                // The message names the method so callers can tell which read failed.
                errorMessage = "GetBIOSSerialNumberEx: operating system not supported. ";
                return string.Empty;
            }

            errorMessage = String.Empty;
            try
            {
                // Rows are read until one has a non-empty serial.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_SELECT_BIOS);
                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject proc = (ManagementObject)enumerator.Current;

                        serialNumber = GetStringProperty(proc, WQL_SERIAL_NUMBER);

                        if (String.IsNullOrEmpty(serialNumber) == false)
                        {
                            // The first non-empty serial is kept, upper-cased, with spaces
                            // removed.
                            serialNumber = serialNumber.ToUpper().Replace(" ", String.Empty);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            // Empty when no BIOS row reports a serial.
            return serialNumber;
        }

        /// <summary>
        /// Gets the Computer System Serial Number if available.
        /// </summary>
        /// <returns>Returns the Computer System Serial Number if available, else it returns string.Empty.</returns>
        public string GetComputerSystemSerialNumber()
        {
            String result = string.Empty;
            // The error message is discarded; use the Ex method to get it.
            return GetComputerSystemSerialNumberEx(out result);
        }

        /// <summary>
        /// Gets the Computer System Serial Number if available.
        /// </summary>
        /// <param name="errorMessage">If the method returns string.empty, then this will have more information.</param>
        /// <returns>Returns the Computer System Serial Number if available, else it returns string.Empty.</returns>
        public string GetComputerSystemSerialNumberEx(out string errorMessage)
        {
            String serialNumber = String.Empty;

            // Non-Windows platforms get an explanatory message and an empty serial.
            if (OperatingSystem.IsWindows() == false)
            {
                // The message names the method so callers can tell which read failed.
                errorMessage = "GetComputerSystemSerialNumberEx: operating system not supported. ";
                return string.Empty;
            }

            errorMessage = string.Empty;
            try
            {
                // Rows are read until one has a non-empty IdentifyingNumber.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * FROM Win32_ComputerSystemProduct");
                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject proc = (ManagementObject)enumerator.Current;

                        serialNumber = GetStringProperty(proc, "IdentifyingNumber");

                        if (String.IsNullOrEmpty(serialNumber) == false)
                        {
                            // The first non-empty IdentifyingNumber is kept, upper-cased, with
                            // spaces removed.
                            serialNumber = serialNumber.ToUpper().Replace(" ", String.Empty);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            // Empty when no product row reports an identifying number.
            return serialNumber;
        }

        /// <summary>
        /// Gets the current Active Directory computer domain.
        /// </summary>
        /// <param name="errorMessage">If the method returns string.empty, then this will have more information.</param>
        /// <returns>Returns the current Active Directory domain.</returns>
        public string GetActiveDirectoryComputerDomain(out string errorMessage)
        {
            string result = string.Empty;

            #region not supported operating system

            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows() == false)
            {
                // Non-Windows platforms get an explanatory message and an empty domain.
                errorMessage = "Active Directory: Operating system not supported.";
                return string.Empty;
            }

            #endregion

            #region running on domain

            errorMessage = string.Empty;
            try
            {
                // Throws when the computer is not joined to a domain. The message is returned in
                // errorMessage.
                Domain domain = Domain.GetComputerDomain();
                if (domain != null)
                {
                    result = domain.Name;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            #endregion

            // Empty when not domain-joined or when the lookup fails.
            return result;
        }

        /// <summary>
        /// Gets the current Active Directory application domain.
        /// </summary>
        /// <param name="errorMessage">If the method returns string.empty, then this will have more information.</param>
        /// <returns>Returns the current Active Directory domain.</returns>
        public string GetActiveDirectoryAppDomain(out string errorMessage)
        {
            string result = string.Empty;

            #region operating system not supported

            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows() == false)
            {
                // Non-Windows platforms get an explanatory message and an empty domain.
                errorMessage = "Active Directory: Operating system not supported.";
                return string.Empty;
            }

            #endregion

            #region running on domain

            errorMessage = string.Empty;
            try
            {
                // Uses the current user's domain context, which can differ from the computer's
                // domain.
                Domain domain = Domain.GetCurrentDomain();
                if (domain != null)
                {
                    result = domain.Name;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            #endregion

            // Empty when there is no current domain or the lookup fails.
            return result;
        }

        /// <summary>
        /// Gets the current computer name i.e. Machine Name.
        /// </summary>
        /// <returns>Returns the current computer machine name.</returns>
        public string GetMachineName()
        {
            // The name is used both as the container identifier and as the last fallback.
            return Environment.MachineName;
        }

        /// <summary>
        /// Not called by the members shown.
        /// </summary>
        private static bool IsRunningOnLinux()
        {
            // Returns true only on Linux.
            return OperatingSystem.IsLinux();
        }

        /// <summary>
        /// Gets the current operating system.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public string GetOperatingSystem()
        {
            // Returns an empty string when both WMI and the registry fail.
            string result = string.Empty;

            // The bitness is read before the platform check. It is used only by the registry
            // fallback below.
            bool is64BitOperatingSystem = Environment.Is64BitOperatingSystem;

            // Non-Windows platforms get an empty string.
            if (OperatingSystem.IsWindows() == false)
            {
                return string.Empty;
            }

            try
            {
                // The first non-empty operating system caption is used.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_OPERATING_SYSTEM);

                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject queryObj = (ManagementObject)enumerator.Current;

                        // The first non-empty Caption wins. If it stays empty, the registry
                        // fallback runs.
                        result = GetStringProperty(queryObj, "Caption");

                        bool goodValue = String.IsNullOrEmpty(result) == false;
                        if (goodValue)
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            // WMI failed, read the registry
            if (string.IsNullOrEmpty(result))
            {
                try
                {
                    // On a 64-bit system the value is read through Registry.GetValue. Otherwise
                    // the subkey is opened directly; a missing key throws and is caught, leaving
                    // result null or empty.
                    if (is64BitOperatingSystem)
                    {
                        result = Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows NT\\CurrentVersion", "productName", "") as string;
                    }

                    bool read = String.IsNullOrEmpty(result) == false;
                    if (read == false && !is64BitOperatingSystem)
                    {
                        // This path runs only on a 32-bit system when the first read returned
                        // nothing.
                        using RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion");

                        result = (string)key.GetValue("productName");
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Gets service the service account user name.
        /// </summary>
        /// <param name="serviceName">The name of the service to get the account user name from.</param>
        /// <returns>Returns the account name.</returns>
        public string GetServiceLogonInfo(string serviceName)
        {
            // Non-Windows platforms get null.
            if (OperatingSystem.IsWindows() == false)
            {
                // On non-Windows platforms this returns null, while a Windows lookup that finds
                // nothing returns an empty string.
                return null;
            }

            try
            {
                // Backslashes and single quotes are escaped so the name stays inside the quoted
                // WQL string literal. A null name becomes an empty name.
                string escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");

                // Only the service with the exact given name is matched.
                SelectQuery selectQuery = new SelectQuery(string.Format("select name, startname from Win32_Service where name = '{0}'", escapedServiceName));
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(selectQuery))
                {
                    using (var enumerator = searcher.Get().GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject queryObj = (ManagementObject)enumerator.Current;

                            // A null startname throws here. The catch then returns an empty
                            // string.
                            string logonInfo = queryObj["startname"].ToString();
                            return logonInfo;
                        }
                    }
                }
            }
            catch
            {
            }

            // Empty when the service is not found or the query fails.
            return string.Empty;
        }

        /// <summary>
        /// Gets the serial number of the USB drive from which the calling assembly runs.
        /// </summary>
        /// <returns>Returns the serial number of the USB drive from which the calling assembly runs, else it returns string.Empty.</returns>
        public string GetUSBSerialNumber()
        {
            // This is the assembly that called this method, so the path is that assembly's file
            // location.
            Assembly thisAssembly = Assembly.GetCallingAssembly();

            // Resolves the assembly location to a full path before finding its drive.
            string path = System.IO.Path.GetFullPath(thisAssembly.Location);

            // Delegates to the path-based lookup.
            return GetUSBSerialNumber(path);
        }

        /// <summary>
        /// Gets the serial number of the USB drive that holds the path specified.
        /// </summary>
        /// <param name="path">A path on the USB drive.</param>
        /// <returns>Returns the serial number of the USB drive that holds the path, else it returns string.Empty.</returns>
        public string GetUSBSerialNumber(string path)
        {
            // Non-Windows platforms get null.
            if (OperatingSystem.IsWindows() == false)
            {
                // On non-Windows platforms this returns null, not an empty string like most
                // members here.
                return null;
            }

            try
            {
                // The root of the path selects which USB drive to match.
                string driveRoot = System.IO.Path.GetPathRoot(path);

                // Only USB-attached disk drives are considered.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'");

                using (var enumerator = searcher.Get().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject drive = (ManagementObject)enumerator.Current;

                        object deviceID = drive["DeviceID"];
                        // A null DeviceID gives a Tag with an empty value, which fails when the
                        // serial is read and is caught.
                        string deviceIDText = deviceID == null ? null : deviceID.ToString();

                        // Find the physical media associated with this drive
                        ManagementObject physicalMedia = new ManagementObject("Win32_PhysicalMedia.Tag='" + deviceIDText + "'");

                        // Only the first character of the drive letter and of the path root are
                        // compared, case-insensitively. Example: "E:" matches "e:\".
                        string driveLetter = GetExternalDeviceInfoFromPhysicalDisk(drive);

                        // If the path has no root, driveRoot is null and no USB drive matches.
                        bool sameDrive = String.Compare(driveLetter, 0, driveRoot, 0, 1, true) == 0;
                        if (sameDrive)
                        {
                            // The serial is read only for the matching drive. A null SerialNumber
                            // throws here and the catch returns empty.
                            return physicalMedia[WQL_SERIAL_NUMBER].ToString();
                        }
                    }
                }
            }
            catch
            {
            }

            // Empty when no USB drive holds the path.
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Maps a physical disk to the name of its first logical disk.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private string GetExternalDeviceInfoFromPhysicalDisk(ManagementObject inDrive)
        {
            try
            {
                // Partitions of the given disk are found through their association with it.
                string query =
                    "Associators of {Win32_DiskDrive.DeviceID='" + inDrive.Properties["DeviceID"].Value.ToString() +
                    "'}where AssocClass=Win32_DiskDriveToDiskPartition";

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                // The associator queries have no time limit and can block the call for as long as
                // the query runs.
                searcher.Options.Timeout = ManagementOptions.InfiniteTimeout;

                foreach (ManagementObject partition in searcher.Get())
                {
                    // Each partition found is written to the console before its logical disk is
                    // looked up.
                    Console.WriteLine("DeviceID: {0}  BootPartition: {1}",
                        partition.Properties["DeviceID"].Value.ToString(),
                        partition.Properties["BootPartition"].Value.ToString());

                    // The logical disk of each partition is found through its association with
                    // that partition.
                    query = "Associators of {Win32_DiskPartition.DeviceID='" + partition.Properties["DeviceID"].Value.ToString() +
                            "'} where AssocClass=Win32_LogicalDiskToPartition";

                    ManagementObjectSearcher driveSearcher = new ManagementObjectSearcher(query);
                    driveSearcher.Options.Timeout = ManagementOptions.InfiniteTimeout;

                    foreach (ManagementBaseObject drive in driveSearcher.Get())
                    {
                        // Only the first logical disk of the first partition that has one is
                        // returned.
                        return drive.Properties[WQL_NAME].Value.ToString();
                    }
                }
            }
            catch
            {
            }

            // Returned when no partition or logical disk is found, or when a query throws.
            return string.Empty;
        }

        /// <summary>
        /// Gets a boolean property of a management object.
        /// </summary>
        /// <param name="mgmtObj">The management object to read.</param>
        /// <param name="sProperty">The name of the property.</param>
        /// <returns>The property value, else false.</returns>
        [SupportedOSPlatform("windows")]
        private bool GetBoolProperty(ManagementObject mgmtObj, string sProperty)
        {
            // Starts false so that a null object or a failure yields false.
            bool result = false;

            try
            {
                if (mgmtObj != null)
                {
                    object oProperty = mgmtObj[sProperty];

                    if (oProperty != null)
                    {
                        // The unboxing cast needs a boxed bool. Any other type throws and yields
                        // false.
                        result = (bool)oProperty;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Gets an unsigned integer property of a management object.
        /// </summary>
        /// <param name="mgmtObj">The management object to read.</param>
        /// <param name="sProperty">The name of the property.</param>
        /// <returns>The property value, else 0.</returns>
        [SupportedOSPlatform("windows")]
        private uint GetUIntProperty(ManagementObject mgmtObj, string sProperty)
        {
            // Starts at 0 so that a null object or a failure yields 0.
            uint result = 0;

            try
            {
                if (mgmtObj != null)
                {
                    object oProperty = mgmtObj[sProperty];
                    if (oProperty != null)
                    {
                        // The unboxing cast needs a boxed uint exactly. Any other numeric type
                        // throws and yields 0.
                        result = (uint)oProperty;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Gets a string property of a management object.
        /// </summary>
        /// <param name="mgmtObj">The management object to read.</param>
        /// <param name="sProperty">The name of the property.</param>
        /// <returns>The property value, else string.Empty.</returns>
        [SupportedOSPlatform("windows")]
        private string GetStringProperty(ManagementObject mgmtObj, string sProperty)
        {
            // Starts empty so that a null object or a failure yields an empty string.
            string result = string.Empty;

            try
            {
                if (mgmtObj != null)
                {
                    // A property that is missing or holds a non-string value throws here. The
                    // catch turns that into an empty string, so callers never see null.
                    object oProperty = mgmtObj[sProperty];

                    if (oProperty != null)
                    {
                        result = (string)oProperty;
                    }
                }
            }
            catch
            {
                result = string.Empty;
            }

            // Any null result becomes an empty string, so callers never receive null.
            return result == null ? string.Empty : result;
        }

        /// <summary>
        /// Checks if the passed in string is a valid unique system identifier.
        /// This method will return false if the string is 2 characters or shorter, or
        /// matches any entry in a list of invalid identifiers.
        /// </summary>
        /// <param name="identifier">The string that will be evaluated.</param>
        /// <returns>Returns true string represents a valid uniqueSystemIdentifier; false otherwise.</returns>
        public bool IsValidIdentifier1(string identifier)
        {
            // Checks run in order: null or empty, length of two or less, starts-with list,
            // contains list, exact list, and finally the configured exceptions. The first hit
            // rejects the value.
            try
            {
                // Null and empty identifiers are always invalid.
                if (String.IsNullOrEmpty(identifier))
                {
                    return false;
                }

                bool validated = false;

                // The value is compared in upper case from here on. The starts-with and contains
                // lists are matched case-sensitively against this upper-case form.
                identifier = identifier.ToLower().ToUpper();

                // Values of two characters or fewer are rejected. Example: "AB" is rejected, "ABC"
                // passes this step.
                if (identifier.Length <= 2)
                {
                    return false;
                }

                // Runs only for identifiers longer than two characters.
                foreach (string invalid in invalidUniqueSystemIdentifiersStartsWith1)
                {
                    // Any prefix match rejects the identifier.
                    validated = identifier.StartsWith(invalid);
                    if (validated)
                    {
                        return false;
                    }
                }

                // Runs only when no level-1 prefix matched.
                foreach (string invalid in invalidUniqueSystemIdentifiersContains1)
                {
                    // Any occurrence of the entry inside the identifier rejects it.
                    validated = identifier.Contains(invalid);
                    if (validated)
                    {
                        return false;
                    }
                }

                // Runs only when no level-1 substring matched.
                foreach (string invalid in invalidUniqueSystemIdentifiersExactMatch1)
                {
                    // Case is ignored in this comparison.
                    validated = String.Compare(invalid, identifier, true) == 0;
                    if (validated)
                    {
                        return false;
                    }
                }
            }
            catch
            {
            }

            // This check runs even when an earlier step threw, so a configured exception prefix is
            // always applied.
            bool excepted = IsException(identifier);
            if (excepted)
            {
                return false;
            }

            // Reached only when no list or exception matched.
            return true;
        }

        /// <summary>
        /// Checks if the passed in string is a valid unique system identifier.
        /// This method will return false if the string is in a black list of invalid identifiers.
        /// </summary>
        /// <param name="identifier">The string that will be evaluated.</param>
        /// <returns>Returns true string represents a valid uniqueSystemIdentifier; false otherwise.</returns>
        public bool IsValidIdentifier2(string identifier)
        {
            try
            {
                // Level 2 is level 1 plus a second set of lists. Any value it accepts is also
                // accepted by level 1.
                bool valueIsInvalid = !IsValidIdentifier1(identifier);
                if (valueIsInvalid)
                {
                    return false;
                }

                // Set by each comparison below. Any true result rejects the identifier.
                bool validated = false;

                // These comparisons use the identifier as passed in, not the upper-cased copy made
                // inside IsValidIdentifier1, so StartsWith and Contains here depend on the
                // caller's casing.
                foreach (string invalid in invalidUniqueSystemIdentifiersStartsWith2)
                {
                    validated = identifier.StartsWith(invalid);
                    if (validated)
                    {
                        return false;
                    }
                }

                // Runs only when no level-2 prefix matched.
                foreach (string invalid in invalidUniqueSystemIdentifiersContains2)
                {
                    // Any occurrence of the entry inside the identifier rejects it.
                    validated = identifier.Contains(invalid);
                    if (validated)
                    {
                        return false;
                    }
                }

                // Runs only when no level-2 substring matched.
                foreach (string invalid in invalidUniqueSystemIdentifiersExactMatch2)
                {
                    // The exact-match lists compare case-insensitively, unlike the starts-with and
                    // contains lists.
                    validated = String.Compare(invalid, identifier, true) == 0;
                    if (validated)
                    {
                        return false;
                    }
                }
            }
            catch
            {
            }

            // Reached only when both levels of lists passed, or when a comparison threw.
            return true;
        }

        /// <summary>
        /// Filled once by the constructor.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersStartsWith1;
        private List<string> invalidUniqueSystemIdentifiersContains1;
        private List<string> invalidUniqueSystemIdentifiersExactMatch1;

        /// <summary>
        /// The second-level lists are applied only after the first-level checks pass.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersStartsWith2;
        private List<string> invalidUniqueSystemIdentifiersContains2;
        private List<string> invalidUniqueSystemIdentifiersExactMatch2;

        /// <summary>
        /// This stays null until UniqueSystemIdentifierExceptions is set to a non-empty value.
        /// </summary>
        private List<string> exceptionsUniqueSystemIdentifiers;
        private string exceptionsUniqueSystemIdentifiersCsv;

        /// <summary>
        /// Checks if a string is defined in the Exception List.
        /// </summary>
        /// <param name="identifier">The string to check.</param>
        /// <returns>If returns true, then the string is defined in the Exception List. 
        /// If false, then the string is not defined in the Exception List.</returns>
        bool IsException(string identifier)
        {
            try
            {
                // A null list means no exceptions have been configured.
                bool emptyList = exceptionsUniqueSystemIdentifiers == null;

                // With no list configured, nothing counts as an exception.
                if (emptyList)
                {
                    return false;
                }

                // Any entry that is a prefix of the identifier rejects it. An empty entry, which a
                // trailing or double comma produces, is a prefix of every string.
                foreach (string item in exceptionsUniqueSystemIdentifiers)
                {
                    // The comparison is case-sensitive.
                    bool matchOnStartWith = identifier.StartsWith(item);
                    if (matchOnStartWith)
                    {
                        return true;
                    }
                }

                // No configured prefix matched.
                return false;
            }
            catch
            {
            }

            // Reached only when a comparison throws.
            return false;
        }

        /// <summary>
        /// Gets/Sets a comma separated list of identifier prefixes that are rejected
        /// when generating the UniqueSystemIdentifier.
        /// </summary>
        public string UniqueSystemIdentifierExceptions
        {
            // Returns the text exactly as it was last set.
            get
            {
                return exceptionsUniqueSystemIdentifiersCsv;
            }
            set
            {
                // The raw text is stored even when it is empty.
                exceptionsUniqueSystemIdentifiersCsv = value;

                // A null or empty value leaves the previously parsed list in place. Only the
                // stored CSV text changes.
                bool notNullOrEmpty = !string.IsNullOrEmpty(value);
                if (notNullOrEmpty)
                {
                    exceptionsUniqueSystemIdentifiers = new List<string>();

                    var lst = value.Split(',');

                    // Entries are kept in their written order. Duplicates are allowed.
                    for (int i = 0; i < lst.Length; i++)
                    {
                        string item = lst[i];

                        // Entries are lower-cased but not trimmed, so " abc" keeps its leading
                        // space.
                        exceptionsUniqueSystemIdentifiers.Add(item.ToLower());
                    }
                }
            }
        }

        /// <summary>
        /// Attempts to get a value that hopefully uniquely identifies a computer or device.
        /// </summary>
        /// <returns>Returns the first valid value among the container name, the VM BIOS UUID, the Motherboard SN, the System Enclosure SN,
        /// the BIOS SN, the Computer System SN, the First Volume SN, the first MAC Address and the computer name.</returns>
        public string GetUniqueSystemIdentifier1()
        {
            // Fallback order: container name, VM BIOS serial, board, enclosure, BIOS, computer
            // system, volume, MAC, and finally the machine name. Each step uses only the looser
            // IsValidIdentifier1.
            string result = string.Empty;

            // A container name takes priority over every other source.
            bool runningInDocker = RunningInDockerContainer();
            if (runningInDocker)
            {
                // Inside a container the machine name is used as-is, without any validity check
                // beyond being non-empty.
                result = GetMachineName();

                bool valueIsValid = !string.IsNullOrEmpty(result);
                if (valueIsValid)
                {
                    // Returned without upper-casing, unlike the hardware serial fallbacks.
                    return result;
                }
            }

            // Checked only when not running in a container, or when the container name is empty.
            bool runningOnVM = RunningOnVM();
            if (runningOnVM)
            {
                result = GetBiosUuid();

                // A VM BIOS serial is used only if it passes the looser level-1 test.
                bool valueIsValid = IsValidIdentifier1(result);
                if (valueIsValid)
                {
                    // Returned as read from the BIOS, already upper-cased by GetBiosUuid.
                    return result;
                }
            }

            // Tried first among the hardware serials.
            result = GetMotherBoardSerialNumber();
            if (IsValidIdentifier1(result))
            {
                // Already upper-cased by the serial reader.
                return result;
            }

            // Tried after the motherboard serial.
            result = GetSystemEnclosureSerialNumber();
            if (IsValidIdentifier1(result))
            {
                // Already upper-cased by the serial reader.
                return result;
            }

            // Tried after the enclosure serial.
            result = GetBIOSSerialNumber();
            if (IsValidIdentifier1(result))
            {
                // Already upper-cased by the serial reader.
                return result;
            }

            // Tried after the BIOS serial.
            result = GetComputerSystemSerialNumber();
            if (IsValidIdentifier1(result))
            {
                // Already upper-cased by the serial reader.
                return result;
            }

            // Tried after every hardware serial.
            result = GetFirstVolumeSerialNumber();
            if (IsValidIdentifier1(result))
            {
                // Upper-cased to match the other returned identifiers.
                return result.ToUpper();
            }

            // The machine name replaces an invalid MAC without any validity test, so the method
            // always returns something on Windows unless the name is empty.
            result = GetFirstMACAddress();
            if (!IsValidIdentifier1(result))
            {
                result = GetMachineName();
            }

            // The final fallback value is upper-cased.
            return result.ToUpper();
        }

        /// <summary>
        /// Gets the value that would be used to fill the UniqueSystemIdentifier in the license
        /// that was locked by UniqueSystemIdentifier.
        /// </summary>
        /// <param name="licenseBinding">The licenseBinding value that is found in the license.</param>
        /// <returns>Returns the actual value that was used to lock the license.</returns>
        public string GetUniqueCombinedSystemIdentifier(int licenseBinding)
        {
            // Every accepted value is followed by "::", including the last. Example: two valid
            // sources give "AB12::CD34::". If no selected source passes its test, the result is
            // empty.
            string result = string.Empty;
            // This separator is appended after every accepted value.
            string valueSeperator = "::";
            string value = string.Empty;

            // Sources are appended in a fixed order: VM BIOS UUID, motherboard, enclosure, BIOS,
            // computer system, volume, MAC, name. The joined text is what a license was locked to,
            // so reordering or changing a test changes the value and the license no longer
            // matches.
            if (QlmBitOperations.IsBitSet(licenseBinding, (int)ECombinedLicenseBinding.VirtualMachineBioUUID))
            {
                // Unlike the single-identifier methods, this step does not first check that the
                // machine is a VM. The BIOS serial is used whenever the bit is set and the value
                // passes.
                value = GetBiosUuid();
                var valueIsValid = IsValidIdentifier2(value);
                if (valueIsValid)
                {
                    result += value;
                    result += valueSeperator;
                }
            }

            // Added only when the motherboard serial passes the level-1 test.
            if (QlmBitOperations.IsBitSet(licenseBinding, (int)ECombinedLicenseBinding.Motherboard))
            {
                // This is the only step here tested with IsValidIdentifier1. Every other source
                // goes through the stricter IsValidIdentifier2.
                value = GetMotherBoardSerialNumber();
                var valueIsValid = IsValidIdentifier1(value);
                if (valueIsValid)
                {
                    result += value;
                    result += valueSeperator;
                }
            }

            // Added only when the enclosure serial passes the level-2 test.
            if (QlmBitOperations.IsBitSet(licenseBinding, (int)ECombinedLicenseBinding.SystemEnclosure))
            {
                value = GetSystemEnclosureSerialNumber();
                var valueIsValid = IsValidIdentifier2(value);
                if (valueIsValid)
                {
                    result += value;
                    result += valueSeperator;
                }
            }

            // Added only when the BIOS serial passes the level-2 test.
            if (QlmBitOperations.IsBitSet(licenseBinding, (int)ECombinedLicenseBinding.BIOS))
            {
                value = GetBIOSSerialNumber();
                var valueIsValid = IsValidIdentifier2(value);
                if (valueIsValid)
                {
                    result += value;
                    result += valueSeperator;
                }
            }

            // Added only when the computer system serial passes the level-2 test.
            if (QlmBitOperations.IsBitSet(licenseBinding, (int)ECombinedLicenseBinding.ComputerSystem))
            {
                value = GetComputerSystemSerialNumber();
                var valueIsValid = IsValidIdentifier2(value);
                if (valueIsValid)
                {
                    result += value;
                    result += valueSeperator;
                }
            }

            // Added only when the volume serial passes the level-2 test.
            if (QlmBitOperations.IsBitSet(licenseBinding, (int)ECombinedLicenseBinding.FirstVolumeSerialNumber))
            {
                value = GetFirstVolumeSerialNumber();
                var valueIsValid = IsValidIdentifier2(value);
                if (valueIsValid)
                {
                    result += value;
                    result += valueSeperator;
                }
            }

            // Added only when the MAC address passes the level-2 test.
            if (QlmBitOperations.IsBitSet(licenseBinding, (int)ECombinedLicenseBinding.FirstMACAddress))
            {
                value = GetFirstMACAddress();
                var valueIsValid = IsValidIdentifier2(value);
                if (valueIsValid)
                {
                    result += value;
                    result += valueSeperator;
                }
            }

            // Added only when the machine name passes the level-2 test.
            if (QlmBitOperations.IsBitSet(licenseBinding, (int)ECombinedLicenseBinding.ComputerName))
            {
                value = GetMachineName();
                var valueIsValid = IsValidIdentifier2(value);
                if (valueIsValid)
                {
                    result += value;
                    result += valueSeperator;
                }
            }

            // The final string is upper-cased, so the same machine yields the same value
            // regardless of source casing.
            return result.ToUpper();
        }

        /// <summary>
        /// Attempts to get a value that hopefully uniquely identifies a computer or device.
        /// </summary>
        /// <returns>Returns the first valid identifier found among all supported sources.</returns>
        public string GetUniqueSystemIdentifier2()
        {
            string decisionLog = string.Empty;

            // The decision log is discarded; use GetUniqueSystemIdentifierEx2 to get it.
            return GetUniqueSystemIdentifierEx2(out decisionLog);
        }

        /// <summary>
        /// Attempts to get a value that hopefully uniquely identifies a computer or device.
        /// </summary>
        /// <param name="decisionLog">Log of the decisions made to get the unique value</param>
        /// <returns>Returns the first valid identifier found among all supported sources.</returns>
        public string GetUniqueSystemIdentifierEx2(out string decisionLog)
        {
            // Passes All, so every source is eligible and tried in the fixed priority order.
            return GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding.All, out decisionLog);
        }

        /// <summary>
        /// Attempts to get a value that hopefully uniquely identifies a computer or device.
        /// </summary>
        /// <param name="combinedLicenseBinding">The sources that may be used.</param>
        /// <param name="decisionLog">Log of the decisions made to get the unique value</param>
        /// <returns>Returns the first valid identifier found among the requested sources.</returns>
        public string GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding combinedLicenseBinding, out string decisionLog)
        {
            // Holds the last value read, which becomes the return value when no source is
            // accepted.
            string result = string.Empty;
            decisionLog = string.Empty;

            StringBuilder log = new StringBuilder();

            // Sources are tried in priority order and the first accepted one is returned. The
            // finally block fills decisionLog on every exit, including early returns.
            try
            {
                //
                // Docker Container
                //
                if (QlmBitOperations.IsBitSet((int) combinedLicenseBinding, (int) ECombinedLicenseBinding.DockerContainer))
                {
                    // The container check depends only on an environment variable, not on probing
                    // the system.
                    bool runningInContainer = RunningInDockerContainer();
                    if (runningInContainer)
                    {
                        // The machine name stands in for the container identity.
                        result = GetMachineName();

                        var valueIsValid = string.IsNullOrEmpty(result) == false;
                        if (valueIsValid)
                        {
                            // The container name is returned without the validity lists applied.
                            log.AppendFormat("GetUniqueSystemIdentifier2: Using DockerContainer SN: {0}. ", result);
                            // Returned without upper-casing, unlike the later fallbacks.
                            return result;
                        }
                    }
                    else
                    {
                        // Logged only when the container bit is set but the environment variable
                        // does not mark a container.
                        log.Append("GetUniqueSystemIdentifier2: Not running in DockerContainer. ");
                    }
                }

                //
                // Bios UUID
                //
                if (QlmBitOperations.IsBitSet((int) combinedLicenseBinding, (int) ECombinedLicenseBinding.VirtualMachineBioUUID))
                {
                    // VM detection uses the manufacturer and model reported by WMI.
                    bool runningOnVM = RunningOnVM();
                    if (runningOnVM)
                    {
                        // The BIOS serial is read only when the machine is detected as virtual.
                        result = GetBiosUuid();
                        bool valueIsInvalid = !IsValidIdentifier2(result);
                        if (valueIsInvalid)
                        {
                            log.AppendFormat("GetUniqueSystemIdentifier2: VM BIOS UUID rejected: {0}. ", result);
                        }
                        else
                        {
                            // On a VM the BIOS serial takes priority over every hardware serial
                            // below.
                            log.AppendFormat("GetUniqueSystemIdentifier2: Detected VM - Extracted BiosUUID: {0}. ", result);
                            // Returned as read from the BIOS, already upper-cased by GetBiosUuid.
                            return result;
                        }
                    }
                    else
                    {
                        // Logged only when the VM bit is set but the machine is not detected as
                        // virtual.
                        log.Append("GetUniqueSystemIdentifier2: Not running in VM. ");
                    }
                }

                #region Motherboard SN

                //
                // Motherboard
                //
                if (QlmBitOperations.IsBitSet((int) combinedLicenseBinding, (int) ECombinedLicenseBinding.Motherboard))
                {
                    // Holds the read error, if any, for the decision log.
                    string mbSNErrorMessage = string.Empty;
                    // The error message from the read goes into the decision log alongside the
                    // rejected value.
                    result = GetMotherBoardSerialNumberEx(out mbSNErrorMessage);
                    var valueIsInvalid = IsValidIdentifier2(result) == false;

                    if (valueIsInvalid)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Motherboard SN rejected: {0}. Error: {1}", result, mbSNErrorMessage);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted Motherboard SN: {0}.", result);
                        // Already upper-cased by the serial reader.
                        return result;
                    }
                }

                #endregion

                #region System Enclosure SN

                //
                // System Enclosure
                //
                if (QlmBitOperations.IsBitSet((int) combinedLicenseBinding, (int) ECombinedLicenseBinding.SystemEnclosure))
                {
                    // Holds the read error, if any, for the decision log.
                    string enclosureSNErrorMessage = string.Empty;
                    result = GetSystemEnclosureSerialNumberEx(out enclosureSNErrorMessage);
                    var valueIsInvalid = IsValidIdentifier2(result) == false;
                    if (valueIsInvalid)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: System Enclosure SN rejected: {0}. Error: {1}", result, enclosureSNErrorMessage);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted System Enclosure SN: {0}. ", result);
                        // Already upper-cased by the serial reader.
                        return result;
                    }
                }
                #endregion

                #region BIOS SN

                //
                // BIOS
                //
                if (QlmBitOperations.IsBitSet((int) combinedLicenseBinding, (int) ECombinedLicenseBinding.BIOS))
                {
                    // Holds the read error, if any, for the decision log.
                    string biosSNErrorMessage = string.Empty;
                    result = GetBIOSSerialNumberEx(out biosSNErrorMessage);
                    var valueIsInvalid = IsValidIdentifier2(result) == false;
                    if (valueIsInvalid)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: BIOD SN rejected: {0}. Error: {1}", result, biosSNErrorMessage);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted BIOS SN: {0}. ", result);
                        // Already upper-cased by the serial reader.
                        return result;
                    }
                }

                #endregion

                #region Computer system SN

                //
                // Computer System
                //
                if (QlmBitOperations.IsBitSet((int) combinedLicenseBinding, (int) ECombinedLicenseBinding.ComputerSystem))
                {
                    // Holds the read error, if any, for the decision log.
                    string computerSystemErrorMessage = string.Empty;
                    result = GetComputerSystemSerialNumberEx(out computerSystemErrorMessage);
                    var valueIsInvalid = IsValidIdentifier2(result) == false;
                    if (valueIsInvalid)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Computer System SN rejected: {0}. Error: {1} ", result, computerSystemErrorMessage);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer System SN: {0}. ", result);
                        // Already upper-cased by the serial reader.
                        return result;
                    }
                }

                #endregion

                //
                // First HD SN
                //
                if (QlmBitOperations.IsBitSet((int) combinedLicenseBinding, (int)ECombinedLicenseBinding.FirstVolumeSerialNumber))
                {
                    // Volume serials are upper-cased on return, matching the other
                    // single-identifier methods.
                    result = GetFirstVolumeSerialNumber();
                    var valueIsInvalid = IsValidIdentifier2(result) == false;
                    if (valueIsInvalid)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: First Volume SN rejected: {0}. ", result);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Volume SN: {0}. ", result);
                        // Upper-cased to match the other returned identifiers.
                        return result.ToUpper();
                    }
                }

                //
                // MAC Address
                //
                if (QlmBitOperations.IsBitSet((int) combinedLicenseBinding, (int) ECombinedLicenseBinding.FirstMACAddress))
                {
                    // The first MAC address is read with its separators kept, then upper-cased on
                    // return.
                    result = GetFirstMACAddress();
                    var valueIsInvalid = IsValidIdentifier2(result) == false;
                    if (valueIsInvalid)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: First MAC address rejected: {0}. ", result);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Mac Address: {0}. ", result);
                        // Upper-cased to match the other returned identifiers.
                        return result.ToUpper();
                    }
                }

                //
                // PC Name
                //
                if (QlmBitOperations.IsBitSet((int) combinedLicenseBinding, (int) ECombinedLicenseBinding.ComputerName))
                {
                    // The computer name is the last resort. It is returned even when rejected,
                    // because result keeps whatever was read last.
                    result = GetMachineName();
                    var valueIsInvalid = IsValidIdentifier2(result) == false;
                    if (valueIsInvalid)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Computer Name rejected: {0}. ", result);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer Name: {0}. ", result);
                    }
                }

                // If no bit in the mask selects a source, the result is empty. Otherwise it is the
                // last value read, upper-cased.
                return result.ToUpper();
            }
            finally
            {
                // Runs on every exit, so the decision log is complete even after an early return.
                decisionLog = log.ToString();
            }
        }

        /// <summary>
        /// Checks if Running UWP apps.
        /// </summary>
        public bool IsRunningAsUwp()
        {
            // This always returns false.
            bool result = false;

            // No detection is performed.
            return result;
        }

        /// <summary>
        /// Gets whether the operating system version is 6.1 or older.
        /// </summary>
        private bool IsLegacyOsVersion
        {
            // Derived from the major and minor parts of the version.
            get
            {
                // Reads the running operating system's version.
                int major =
                    Environment.OSVersion.Version.Major;

                int minor =
                    Environment.OSVersion.Version.Minor;

                // The minor number is read as a tenth. Example: 6.1 gives 6 + 1/10 = 6.1, which
                // counts as legacy. 10.0 gives 10.0, which does not.
                double version =
                    major + (minor / 10d);

                // Version 6.1 and anything lower count as legacy.
                return version <= 6.1;
            }
        }

        /// <summary>
        /// Adds a string to the list of SN that are considered invalid and we will ignore.
        /// Starts With
        /// </summary>
        /// <param name="identifier">The string value representing a SN that we consider invalid making it ignored.</param>
        public void AddInvalidUniqueSystemIdentifiers(string identifier)
        {
            // Null or empty entries are ignored, since an empty prefix would reject every
            // identifier.
            if (string.IsNullOrEmpty(identifier) == false)
            {
                try
                {
                    // Added entries go into the level-1 starts-with list, so they affect both
                    // IsValidIdentifier1 and IsValidIdentifier2. No duplicate check is made.
                    invalidUniqueSystemIdentifiersStartsWith1.Add(identifier);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This function should return true if the code is running in a docker container, false otherwise. 
        /// </summary>
        /// <returns>true if the code is running in a docker container, false otherwise.</returns>
        public bool RunningInDockerContainer()
        {
            // The flag defaults to false when the variable is missing or empty.
            var result = false;

            // The variable name is fixed. Changing it changes container detection.
            string lDockerContainerValue = Environment.GetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER");

            // An empty variable means the process is not treated as running in a container.
            var valueIsValid = !string.IsNullOrEmpty(lDockerContainerValue);
            if (valueIsValid)
            {
                try
                {
                    // Only text that Convert.ToBoolean accepts ("true" or "false" in any case)
                    // sets the flag. Any other text is treated as false.
                    result = Convert.ToBoolean(lDockerContainerValue);
                }
                catch
                {
                }
            }

            // The parsed flag is returned unchanged.
            bool runningInDocker = result;

            // True only when the variable parses as true.
            return runningInDocker;
        }

        /// <summary>
        /// Tests if a IP address is within a supplied subnet.
        /// </summary>
        /// <param name="ipAddress">IP address to test.  Must be in IPV4 format, e.g. 203.0.113.5</param>
        /// <param name="subnetMask">Subnet, e.g. 203.0.113.5/32</param>
        /// <returns>true is the IP is in the subnet, else false.</returns>
        public bool IsInSubnet(string ipAddress, string subnetMask)
        {
            // Stays false unless every byte and bit test passes.
            var isInSubnet = false;

            try
            {
                // A malformed address or subnet string throws. The catch turns that into false,
                // never an exception.
                var netA = System.Net.IPAddress.Parse(ipAddress);
                // The text before the slash is the network address. Its bytes are compared with
                // the tested address.
                var netB = System.Net.IPAddress.Parse(subnetMask.Split('/')[0]);

                // Convert addresses to raw bytes
                var addressBytes = netA.GetAddressBytes();
                var maskBytes = netB.GetAddressBytes();

                // An IPv4 address tested against an IPv6 network, or the reverse, gives arrays of
                // different lengths. The throw is caught below and the result is false.
                if (addressBytes.Length != maskBytes.Length)
                    throw new InvalidOperationException("Length of IP address and subnet mask do not match.");

                // The prefix length after the slash sets how many leading bits must match. If it
                // is missing or not a number, the catch returns false.
                var maskBit = int.Parse(subnetMask.Split('/')[1]);

                // Work out how many entire bytes of netmask we have
                var maskBytesLeft = maskBit / 8;

                // Work out how many bits are left spare in the last decoded byte
                // must be 0..7
                var maskBitsLeft = maskBit % 8;

                // Now run over list of netmask raw bytes, for each byte in the 
                // network mask, test whether the IP address has that byte
                for (var i = 0; i < maskBytesLeft; i++)
                {
                    // Whole bytes must match exactly. The first mismatch ends the test.
                    if (addressBytes[i] != maskBytes[i])
                        return false;
                }

                // A prefix that is a multiple of 8 leaves no partial byte. Skipping this step also
                // avoids indexing one past the end when the prefix is 32 (or 128 for IPv6).
                if (maskBitsLeft > 0)
                {
                    // Construct test byte
                    var testByte = 255 << (8 - maskBitsLeft);

                    // The partial byte is compared under the mask only, so lower bits may differ.
                    bool notEqual = (addressBytes[maskBytesLeft] & testByte) != (maskBytes[maskBytesLeft] & testByte);

                    // Non zero means that at least one bit in netmask wasn't set in 
                    // IP address
                    if (notEqual)
                    {
                        return false;
                    }
                }

                // We have had a match in all bytes
                isInSubnet = true;
            }
            catch
            {
            }

            // Any exception in the parsing or comparison above leaves this false.
            return isInSubnet;
        }

        /// <summary>
        /// Reads the whole response as text, or returns empty on failure.
        /// </summary>
        private string DownloadString(string url)
        {
            try
            {
                WebClient client = new WebClient();

                // The stream and reader are closed when reading ends.
                using (Stream stream = client.OpenRead(url))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // Any network or read error gives an empty string, which the caller treats
                        // as no response.
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
            }

            // Returned on any download or read failure.
            return string.Empty;
        }

        /// <summary>
        /// Gets geographic location of an IP address.
        /// </summary>
        /// <param name="serviceUrl">The geolocation service url</param>
        /// <param name="ipAddress">IP address.  Must be in IPV4 format, e.g. 203.0.113.5</param>
        /// <param name="apiKey">The API key.</param>
        /// <param name="json">Returns the unparsed response from the url service as json text.</param>
        /// <returns>The ISO 3166 two letter country code the IP Address is in.</returns>
        public string GetGeographicLocation(string serviceUrl, string ipAddress, string apiKey, out string json)
        {
            // The result is empty unless the service reports success.
            var result = string.Empty;
            // The raw response stays in json even when parsing fails.
            json = string.Empty;

            // Both the service URL and the address are required. The API key may be empty.
            bool validArguments = (String.IsNullOrEmpty(serviceUrl) == false) && !String.IsNullOrEmpty(ipAddress);
            if (validArguments)
            {
                try
                {
                    string stub = string.Format("{0}/{1}?access_key={2}", serviceUrl, ipAddress, apiKey);

                    // An empty string here means the download failed.
                    json = DownloadString(stub);

                    // An empty response skips parsing and falls through to the empty result.
                    if (String.IsNullOrEmpty(json) == false)
                    {
                        // Parsing failures throw and are caught, leaving an empty result.
                        JsonNode rootElement = JsonNode.Parse(json);

                        // A missing "success" field throws. The catch turns that into an empty
                        // result.
                        bool success =
                            rootElement != null &&
                            (bool)rootElement["success"];

                        // Only a successful response yields a country code.
                        if (success)
                        {
                            // The country code is returned as sent by the service.
                            result = rootElement["country_code"].ToString();
                            return result;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // Reached when arguments are missing, the download is empty, success is false, or
            // parsing throws.
            return string.Empty;
        }

        /// <summary>
        /// Values are unused by the members shown. Their order and numbers are kept as declared.
        /// </summary>
        private enum CheckCategory
        {
            Option0 = 0,
            Option1 = 1,
            Option2 = 2,
            Option3 = 3,
            Option4 = 4,
            Option5 = 5,
            Option6 = 6,
        }
    }
}
