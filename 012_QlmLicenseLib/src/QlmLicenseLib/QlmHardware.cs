/*
 * Gathers hardware and environment identifiers on Windows from WMI, the registry, Active Directory
 * and environment variables, and picks or combines them into a machine identifier for license
 * binding. The GetUniqueSystemIdentifier methods try sources in a fixed priority order: container
 * host name, VM UUID, motherboard, enclosure, BIOS, computer-system product, first volume, first
 * MAC address, then machine name. They accept the first value that passes IsValidIdentifier1 or
 * IsValidIdentifier2. Those validators read instance state: blocklists filled by the constructor,
 * extended by AddInvalidUniqueSystemIdentifiers, plus an exception list set through
 * UniqueSystemIdentifierExceptions, so configure these before reading identifiers. Most queries
 * swallow exceptions and return an empty string or false, so a failed query looks the same as a
 * missing value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.DirectoryServices.ActiveDirectory;

namespace QlmLicenseLib
{
    /// <summary>
    /// Exposed to COM with a fixed GUID and ProgId, so COM clients that registered against these
    /// values keep binding to this class; changing either attribute changes the COM identity.
    /// </summary>
    [Serializable]
    [ProgId("Bratelor.QlmHardware")]
    [Guid("81E3115F-9F8C-47C8-9AB6-2DA6F317CF01")]
    [ComVisible(true)]
    public class QlmHardware : IQlmHardware
    {
        #region Private Fields

        /// <summary>
        /// WMI namespace, WQL queries and property names shared by the query methods; the
        /// *_SELECT_* strings are full queries, the others are property or class names passed to
        /// GetWMIObjectProperty or ManagementClass.
        /// </summary>
        private const string WQL_ROOT_CIMV2 = @"root\CIMV2";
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
        /// Blocklists used by IsValidIdentifier1 (suffix 1) and IsValidIdentifier2 (suffix 2); a
        /// candidate identifier is rejected when it starts with, contains or equals an entry of the
        /// matching list.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersStartsWith1;
        private List<string> invalidUniqueSystemIdentifiersContains1;
        private List<string> invalidUniqueSystemIdentifiersExactMatch1;
        private List<string> invalidUniqueSystemIdentifiersStartsWith2;
        private List<string> invalidUniqueSystemIdentifiersContains2;
        private List<string> invalidUniqueSystemIdentifiersExactMatch2;

        /// <summary>
        /// Optional exception substrings: the raw comma-separated text as last set, and its parsed
        /// lowercase entries; while the list is null, IsValidUniqueSystemIdentifierException
        /// accepts every value.
        /// </summary>
        private List<string> exceptionsUniqueSystemIdentifiers = null;
        private string exceptionsUniqueSystemIdentifiersCsv = null;

        #endregion
        #region Constructors

        /// <summary>
        /// Fills the blocklists with placeholder values that firmware often reports instead of a
        /// real serial, so the validators can reject them.
        /// </summary>
        public QlmHardware()
        {
            // IsValidIdentifier1 lowercases and trims a candidate before matching, so these
            // lowercase prefixes catch values in any case; for example "To Be Filled By O.E.M."
            // becomes "to be filled by o.e.m." and is rejected by "to be filled".
            invalidUniqueSystemIdentifiersStartsWith1 = new List<string>();
            invalidUniqueSystemIdentifiersStartsWith1.Add("base");
            invalidUniqueSystemIdentifiersStartsWith1.Add("none");
            invalidUniqueSystemIdentifiersStartsWith1.Add("not");
            invalidUniqueSystemIdentifiersStartsWith1.Add("invalid");
            invalidUniqueSystemIdentifiersStartsWith1.Add("to be filled");
            invalidUniqueSystemIdentifiersStartsWith1.Add("type2");
            invalidUniqueSystemIdentifiersStartsWith1.Add("default");
            invalidUniqueSystemIdentifiersStartsWith1.Add("tobefilled");

            // Matched as substrings anywhere in the lowercased, trimmed candidate; for example
            // "ab12345678cd" is rejected by "12345678".
            invalidUniqueSystemIdentifiersContains1 = new List<string>();
            invalidUniqueSystemIdentifiersContains1.Add("12345678");
            invalidUniqueSystemIdentifiersContains1.Add("XXXXXXXX");
            invalidUniqueSystemIdentifiersContains1.Add("NULL");

            // The constructor adds no entries, so the exact-match pass in IsValidIdentifier1
            // rejects nothing unless entries are added later.
            invalidUniqueSystemIdentifiersExactMatch1 = new List<string>();

            // Second-pass prefixes, checked only by IsValidIdentifier2 after IsValidIdentifier1
            // has already accepted the value; for example "n/a123" is rejected here.
            invalidUniqueSystemIdentifiersStartsWith2 = new List<string>();
            invalidUniqueSystemIdentifiersStartsWith2.Add("n/a");
            invalidUniqueSystemIdentifiersStartsWith2.Add("oemchassisserialnumber");
            invalidUniqueSystemIdentifiersStartsWith2.Add("00000000");
            invalidUniqueSystemIdentifiersStartsWith2.Add("xxxxxxxx");

            invalidUniqueSystemIdentifiersContains2 = new List<string>();
            invalidUniqueSystemIdentifiersContains2.Add("xxxxxxxx");
            invalidUniqueSystemIdentifiersContains2.Add("null");
            invalidUniqueSystemIdentifiersContains2.Add("defaultstring");

            // Exact matches for IsValidIdentifier2 are compared ignoring case, so "SERIAL#" is
            // rejected just as "serial#" is.
            invalidUniqueSystemIdentifiersExactMatch2 = new List<string>();
            invalidUniqueSystemIdentifiersExactMatch2.Add("oem");
            invalidUniqueSystemIdentifiersExactMatch2.Add("chassisserialnumber");
            invalidUniqueSystemIdentifiersExactMatch2.Add("serial#");
            invalidUniqueSystemIdentifiersExactMatch2.Add("0");
        }

        #endregion


        /// <summary>
        /// Runnings the on VM.
        /// </summary>
        /// <returns></returns>
        public bool RunningOnVM()
        {
            // Reports whether any Win32_ComputerSystem instance looks like a Hyper-V, VMware,
            // VirtualBox or Red Hat KVM guest, combining the four single-hypervisor checks below
            // into one WMI pass. Returns false off Windows and when the query fails.
            bool result = false;


            if (OperatingSystem.IsWindows())
            {
                try
                {
                    // Uses the explicit root\CIMV2 namespace; the searcher returns one
                    // Win32_ComputerSystem instance per system.
                    ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                    using (ManagementObjectCollection.ManagementObjectEnumerator wmiObjects = wmiSearcher.Get().GetEnumerator())
                    {
                        while (wmiObjects.MoveNext())
                        {
                            ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;

                            // GetWMIObjectProperty never returns null, so ToLower is safe here
                            // even when the property is missing; a missing property gives an empty
                            // string that matches none of the tests below.
                            string manufacturer = GetWMIObjectProperty(wmiObject, WQL_MANUFACTURER).ToLower();
                            string model = GetWMIObjectProperty(wmiObject, WQL_MODEL).ToLower();

                            // Hyper-V needs both parts: a manufacturer containing "microsoft" and
                            // a model containing "virtual". A physical machine from the same
                            // vendor with a different model therefore does not count.
                            if (!string.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_MICROSOFT) && model.Contains("virtual"))
                            {
                                result = true;
                                // The first matching instance decides the result; the loop stops
                                // so later instances cannot reset it.
                                break;
                            }

                            if (!string.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_VMWARE))
                            {
                                result = true;
                                break;
                            }

                            if (!string.IsNullOrEmpty(model) && model.Contains(WQL_VIRTUALBOX))
                            {
                                result = true;
                                break;
                            }

                            // Some Libvirt eg. KVM, QEMU.
                            if (!string.IsNullOrEmpty(manufacturer) && !string.IsNullOrEmpty(model) && manufacturer.Contains("red hat") && model.Contains("kvm"))
                            {
                                result = true;
                                break;
                            }

                        }
                    }
                }
                catch
                {
                }
            }

            // Any WMI exception is swallowed above, so an unreachable WMI service yields false,
            // the same as a physical machine.
            return result;
        }

        public bool RunningOnVMWare()
        {
            // Same query as RunningOnVM, but only the manufacturer is tested for "vmware",
            // case-insensitively through ToLower.
            bool result = false;

            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                using (ManagementObjectCollection.ManagementObjectEnumerator wmiObjects = wmiSearcher.Get().GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;

                        string manufacturer = GetWMIObjectProperty(wmiObject, WQL_MANUFACTURER).ToLower();
                        bool matchOk = manufacturer.Contains(WQL_VMWARE);
                        if (matchOk)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        public bool RunningOnHyperV()
        {
            // Matches only a "microsoft" manufacturer with a model containing "virtual", the same
            // rule RunningOnVM applies for Hyper-V.
            bool result = false;

            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                using (ManagementObjectCollection.ManagementObjectEnumerator wmiObjects = wmiSearcher.Get().GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;

                        string manufacturer = GetWMIObjectProperty(wmiObject, WQL_MANUFACTURER).ToLower();
                        string model = GetWMIObjectProperty(wmiObject, WQL_MODEL).ToLower();

                        if (!string.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_MICROSOFT) && model.Contains("virtual"))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        public bool RunningOnVirtualBox()
        {
            // Tests only the lowercased model for "virtualbox"; the manufacturer is not read.
            bool result = false;

            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                using (ManagementObjectCollection.ManagementObjectEnumerator wmiObjects = wmiSearcher.Get().GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;

                        string model = GetWMIObjectProperty(wmiObject, WQL_MODEL).ToLower();
                        bool matchOk = model.Contains(WQL_VIRTUALBOX);
                        if (matchOk)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        public bool RunningOnKVM()
        {
            // Needs both a manufacturer containing "red hat" and a model containing "kvm"; an
            // empty value on either side fails the check.
            bool result = false;

            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                using (ManagementObjectCollection.ManagementObjectEnumerator wmiObjects = wmiSearcher.Get().GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;

                        string manufacturer = GetWMIObjectProperty(wmiObject, WQL_MANUFACTURER).ToLower();
                        string model = GetWMIObjectProperty(wmiObject, WQL_MODEL).ToLower();

                        if (!string.IsNullOrEmpty(manufacturer) && !string.IsNullOrEmpty(model) && manufacturer.Contains("red hat") && model.Contains("kvm"))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        public string GetCPUIDs_Obsolete()
        {
            // Joins the ProcessorId of every processor with ';', skipping empty IDs; two
            // processors with IDs A and B give "A;B", and a single processor gives its ID with no
            // separator.
            string result = "";

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                // This constructor runs the query in the default WMI namespace rather than naming
                // root\CIMV2 explicitly.
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_SELECT_PROCESSOR);
                ManagementObjectCollection wmiCollection = wmiSearcher.Get();
                using (var wmiObjects = wmiCollection.GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;
                        string processorId = GetWMIObjectProperty(wmiObject, WQL_PROCESSOR_ID);
                        if (!string.IsNullOrEmpty(processorId))
                        {
                            // A separator goes in only when something is already collected, so the
                            // result never starts or ends with ';'.
                            if (!string.IsNullOrEmpty(result))
                            {
                                result = string.Concat(result, ";");
                            }
                            result = string.Concat(result, processorId);
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }



        public string GetFirstVolumeSerialNumber()
        {
            // Returns the trimmed VolumeSerialNumber of the first logical disk, in WMI enumeration
            // order, that has both a name and a serial. Used as a fallback source by the
            // unique-identifier methods.
            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }

            try
            {
                ManagementScope scope = new ManagementScope("\\\\localhost\\ROOT\\CIMV2");
                // Limits the disks to four DriveType values, so drive types outside that set are
                // never considered.
                string wql = "SELECT * FROM Win32_LogicalDisk Where DriveType = 0 or DriveType = 1 or DriveType = 3 Or DriveType = 5";
                ObjectQuery query = new ObjectQuery(wql);
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                ManagementObjectCollection instanceCollection = searcher.Get();
                using (var enumerator = instanceCollection.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {


                        ManagementObject mObject = (ManagementObject)enumerator.Current;

                        // A failure reading one disk is swallowed so the loop moves on to the next
                        // disk instead of giving up.
                        try
                        {
                            string name = (GetWMIObjectProperty(mObject, WQL_NAME));
                            if (!string.IsNullOrEmpty(name))
                            {
                                string serialNumber = GetWMIObjectProperty(mObject, WQL_VOLUME_SERIAL_NUMBER);
                                if (!string.IsNullOrEmpty(serialNumber))
                                {
                                    // Returning from inside the using block still disposes the
                                    // enumerator.
                                    return serialNumber.Trim();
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

            return string.Empty;
        }

        private string GetFirstVolumeSerialNumber2()
        {
            // Like GetFirstVolumeSerialNumber but enumerates every Win32_LogicalDisk instance with
            // no DriveType filter and returns the serial untrimmed.
            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }

            try
            {
                ManagementClass logicalDisk = new ManagementClass(WQL_LOGICAL_DISK);
                ManagementObjectCollection logicalDisks = logicalDisk.GetInstances();
                var wmiObjects = logicalDisks.GetEnumerator();
                try
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;
                        var name = GetWMIObjectProperty(wmiObject, WQL_NAME);
                        if (!string.IsNullOrEmpty(name))
                        {
                            string volumeSerialNumber = GetWMIObjectProperty(wmiObject, WQL_VOLUME_SERIAL_NUMBER);
                            if (!string.IsNullOrEmpty(volumeSerialNumber))
                            {
                                return volumeSerialNumber;
                            }
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed in finally because the loop can return early from
                    // inside the try.
                    if (wmiObjects != null)
                    {
                        wmiObjects.Dispose();
                    }
                }
            }
            catch
            {
            }
            return String.Empty;
        }



        /// <summary>
        /// Gets the volume serial number.
        /// </summary>
        /// <param name="volumeName">Name of the volume.</param>
        /// <returns></returns>
        public string GetVolumeSerialNumber(string volumeName)
        {
            // Finds the logical disk whose Name equals volumeName ignoring case, so "c:" matches
            // "C:", and returns its serial. That serial may be empty; no match or any failure also
            // returns empty.
            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }

            try
            {
                ManagementClass logicalDisk = new ManagementClass(WQL_LOGICAL_DISK);
                ManagementObjectCollection logicalDisks = logicalDisk.GetInstances();
                var wmiObjects = logicalDisks.GetEnumerator();
                try
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;
                        // A missing Name reads as an empty string, which matches only an empty
                        // volumeName.
                        bool matchOk = string.Compare(GetWMIObjectProperty(wmiObject, WQL_NAME), volumeName, true) == 0;
                        if (matchOk)
                        {
                            return GetWMIObjectProperty(wmiObject, WQL_VOLUME_SERIAL_NUMBER);
                        }
                    }
                }
                finally
                {
                    if (wmiObjects != null)
                    {
                        wmiObjects.Dispose();
                    }
                }
            }
            catch
            {
            }
            return String.Empty;
        }

        public string GetSMBiosUUID()
        {
            string result = string.Empty;
            // Connects to the local machine's root\CIMV2 through an explicit scope path built from
            // this name.
            string machineName = "localhost";

            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }

            try
            {
                ManagementScope scope = new ManagementScope(String.Format("\\\\{0}\\root\\CIMV2", machineName), null);
                // Connecting up front makes a connection failure throw here, which the catch turns
                // into an empty result.
                scope.Connect();
                ObjectQuery query = new ObjectQuery("SELECT UUID FROM Win32_ComputerSystemProduct");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                ManagementObjectCollection managementObjectCollection = searcher.Get();
                var enumerator = managementObjectCollection.GetEnumerator();

                try
                {
                    // No break: with several Win32_ComputerSystemProduct instances the UUID of the
                    // last one is kept.
                    while (enumerator.MoveNext())
                    {
                        ManagementObject mObject = (ManagementObject)enumerator.Current;
                        // A null UUID throws on ToString; the catch ends the loop and keeps
                        // whatever was read before.
                        result = mObject["UUID"].ToString();
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
            }
            catch
            {
            }

            // Trimmed so surrounding whitespace from firmware does not make the same machine
            // produce two different IDs.
            return result.Trim();
        }



        public string GetFirstMACAddress()
        {
            // Keeps separators, so callers get the address in the form WMI reports.
            string mac = GetFirstMACAddress(false);
            return mac;
        }

        public string GetFirstMACAddress(bool stripSeparator)
        {
            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }

            try
            {
                // Network adapters whose NetConnectionStatus is not null, in the order WMI
                // returned them; the first adapter with a non-empty MACAddress wins.
                Queue queue = GetWmiNetworkAdapters();
                IEnumerator enumerator = queue.GetEnumerator();
                // Reset is harmless on a new enumerator and positions it before the first adapter.
                enumerator.Reset();
                // The separators removed when stripSeparator is true: colons and hyphens, the two
                // common MAC formats.
                string[] array = new string[] { ":", "-" };
                while (enumerator.MoveNext())
                {
                    ManagementObject wmiObject = (ManagementObject)enumerator.Current;
                    try
                    {
                        string address = GetWMIObjectProperty(wmiObject, WQL_MAC_ADDRESS);
                        if (!string.IsNullOrEmpty(address))
                        {
                            if (stripSeparator)
                            {
                                // Six two-digit groups joined by '-' or ':' become one
                                // 12-character hex string once both separators are removed.
                                address = StripSeparators(address, array);
                            }
                            return address;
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
        /// Removes each string in b from a in turn; an empty b leaves a unchanged. A null a throws
        /// inside the try and comes back as null.
        /// </summary>
        private string StripSeparators(string a, string[] b)
        {
            try
            {
                foreach (string s in b)
                {
                    a = a.Replace(s, "");
                }
            }
            catch
            {
            }
            return a;
        }

        /// <summary>
        /// Gets the MAC addresses.
        /// </summary>
        /// <returns></returns>
        public string GetMACAddresses()
        {
            // Joins the MAC addresses of all connected adapters with separators kept.
            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }

            return GetMACAddresses(false);
        }

        /// <summary>
        /// Gets the MAC addresses.
        /// </summary>
        /// <param name="stripSeparator">if set to <c>true</c> [strip separator].</param>
        /// <returns></returns>
        public string GetMACAddresses(bool stripSeparator)
        {
            // Starts empty, so the result is empty when no adapter reports a MAC address.
            string result = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }

            try
            {
                Queue queue = GetWmiNetworkAdapters();
                IEnumerator enumerator = queue.GetEnumerator();
                enumerator.Reset();
                string[] array = new string[] { ":", "-" };
                while (enumerator.MoveNext())
                {
                    ManagementObject wmiObject = (ManagementObject)enumerator.Current;

                    try
                    {

                        string address = GetWMIObjectProperty(wmiObject, WQL_MAC_ADDRESS);
                        if (!string.IsNullOrEmpty(address))
                        {
                            // A ';' goes between addresses only, never at either end; two adapters
                            // give "first;second".
                            if (!string.IsNullOrEmpty(result))
                            {
                                result = string.Concat(result, ";");
                            }
                            // Each address is stripped on its own, so the ';' between addresses
                            // stays.
                            if (stripSeparator)
                            {
                                address = StripSeparators(address, array);
                            }
                            result = string.Concat(result, address);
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
            return result;
        }

        public string GetBiosUuid()
        {
            // Despite its name, this returns the SerialNumber of the first Win32_BIOS instance
            // that has a non-empty one.
            string result = null;
            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }
            try
            {
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_SELECT_BIOS);
                ManagementObjectCollection wmiCollection = wmiSearcher.Get();
                using (var wmiObjects = wmiCollection.GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;
                        result = GetWMIObjectProperty(wmiObject, WQL_SERIAL_NUMBER);
                        if (!string.IsNullOrEmpty(result))
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            // string.Concat turns a null result into an empty string, so Trim cannot throw when no
            // BIOS instance was read.
            return string.Concat(result).Trim();
        }



        public string GetMotherBoardSerialNumber()
        {
            string errorMessage = string.Empty;
            // Drops the error text; callers that need to know why the value is empty use
            // GetMotherBoardSerialNumberEx.
            return GetMotherBoardSerialNumberEx(out errorMessage);
        }


        public string GetMotherBoardSerialNumberEx(out string errorMessage)
        {
            // Returns the first non-empty Win32_BaseBoard SerialNumber with every space removed,
            // for example " AB 12 " becomes "AB12". errorMessage is set only when the OS is not
            // Windows or the query throws.
            string motherBoardSerialNumber = "";

            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                errorMessage = "GetMotherBoardSerialNumber: Unsupported operating system.";
                return String.Empty;
            }
            try
            {
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_SELECT_BASEBOARD);
                ManagementObjectCollection wmiCollection = wmiSearcher.Get();
                using (var wmiObjects = wmiCollection.GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;
                        motherBoardSerialNumber = GetWMIObjectProperty(wmiObject, WQL_SERIAL_NUMBER);
                        if (!string.IsNullOrEmpty(motherBoardSerialNumber))
                        {
                            motherBoardSerialNumber = motherBoardSerialNumber.Trim();
                            // Spaces are removed inside the value, not just at the ends, so the
                            // same serial formatted differently still compares equal.
                            motherBoardSerialNumber = motherBoardSerialNumber.Replace(" ", string.Empty);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the serial read so far is still returned, which is empty unless
                // a later step failed.
                errorMessage = ex.Message;
            }

            return motherBoardSerialNumber;
        }

        public string GetSystemEnclosureSerialNumber()
        {
            string errorMessage = string.Empty;
            // Discards the error text from the Ex variant.
            return GetSystemEnclosureSerialNumberEx(out errorMessage);
        }


        public string GetSystemEnclosureSerialNumberEx(out string errorMessage)
        {
            string systemEnclosureSerialNumber = "";

            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                errorMessage = "GetSystemEnclosureSerialNumberEx: operating system not sipported. ";
                return String.Empty;
            }

            try
            {
                // Same pattern as the motherboard lookup, applied to Win32_SystemEnclosure: first
                // non-empty SerialNumber, with spaces removed.
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher("Select * FROM Win32_SystemEnclosure");

                ManagementObjectCollection wmiCollection = wmiSearcher.Get();
                using (var wmiObjects = wmiCollection.GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;
                        systemEnclosureSerialNumber = GetWMIObjectProperty(wmiObject, WQL_SERIAL_NUMBER);
                        if (!string.IsNullOrEmpty(systemEnclosureSerialNumber))
                        {
                            systemEnclosureSerialNumber = systemEnclosureSerialNumber.Trim();
                            systemEnclosureSerialNumber = systemEnclosureSerialNumber.Replace(" ", string.Empty);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return systemEnclosureSerialNumber;
        }

        /// <summary>
        /// Gets the BIOS serial number.
        /// </summary>
        /// <returns></returns>
        public string GetBIOSSerialNumber()
        {
            string errorMessage = string.Empty;
            // Discards the error text from the Ex variant.
            return GetBIOSSerialNumberEx(out errorMessage);
        }


        public string GetBIOSSerialNumberEx(out string errorMessage)
        {
            // First non-empty Win32_BIOS SerialNumber with all spaces removed; unlike GetBiosUuid
            // it removes inner spaces and reports errors.
            string bIOSSerialNumber = "";

            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                errorMessage = "GetBIOSSerialNumberEx: operating system not supported. ";
                return String.Empty;
            }

            try
            {
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_SELECT_BIOS);
                ManagementObjectCollection wmiCollection = wmiSearcher.Get();
                using (var wmiObjects = wmiCollection.GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;
                        bIOSSerialNumber = GetWMIObjectProperty(wmiObject, WQL_SERIAL_NUMBER);

                        if (!string.IsNullOrEmpty(bIOSSerialNumber))
                        {
                            bIOSSerialNumber = bIOSSerialNumber.Trim();
                            bIOSSerialNumber = bIOSSerialNumber.Replace(" ", string.Empty);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return bIOSSerialNumber;
        }

        public string GetComputerSystemSerialNumber()
        {
            string errorMessage = string.Empty;
            // Discards the error text from the Ex variant.
            return GetComputerSystemSerialNumberEx(out errorMessage);
        }

        public string GetComputerSystemSerialNumberEx(out string errorMessage)
        {
            string computerSystemSerialNumber = "";

            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                errorMessage = "GetComputerSystemSerialNumberEx: operating system not supported. ";
                return String.Empty;
            }

            try
            {
                // Reads IdentifyingNumber from Win32_ComputerSystemProduct, the class
                // GetSMBiosUUID queries for its UUID.
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher("Select * FROM Win32_ComputerSystemProduct");
                ManagementObjectCollection wmiCollection = wmiSearcher.Get();
                using (var wmiObjects = wmiCollection.GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;
                        computerSystemSerialNumber = GetWMIObjectProperty(wmiObject, "IdentifyingNumber");

                        if (!string.IsNullOrEmpty(computerSystemSerialNumber))
                        {
                            computerSystemSerialNumber = computerSystemSerialNumber.Trim();
                            // Spaces are stripped the same way as in the other serial readers, so
                            // identifiers compare consistently across sources.
                            computerSystemSerialNumber = computerSystemSerialNumber.Replace(" ", string.Empty);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return computerSystemSerialNumber;
        }


        public string GetActiveDirectoryComputerDomain(out string errorMessage)
        {
            // Name of the Active Directory domain the computer is joined to. On a machine outside
            // a domain GetComputerDomain throws, so the result is empty and errorMessage holds the
            // exception text.
            string result = string.Empty;

            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                // Off Windows the result is empty and errorMessage stays empty, so an empty
                // message does not prove the lookup ran.
                return string.Empty;
            }


            try
            {
                var domain = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain();
                if (domain != null)
                {
                    result = domain.Name;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }

        public string GetActiveDirectoryAppDomain(out string errorMessage)
        {
            string result = string.Empty;

            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                // Uses the domain of the current user context rather than the computer's own
                // domain, so the two methods can differ for a local account on a joined machine.
                var domain = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain();
                if (domain != null)
                {
                    result = domain.Name;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }



        /// <summary>
        /// Gets the name of the machine.
        /// </summary>
        /// <returns></returns>
        public string GetMachineName()
        {
            // NetBIOS name of the local computer; the identifier chains use it as the last
            // fallback.
            return Environment.MachineName;
        }

        /// <summary>
        /// Determines whether current OS platform is Linux.
        /// </summary>
        /// <returns></returns>
        private static bool IsLinux()
        {
            return OperatingSystem.IsLinux();
        }

        /// <summary>
        /// Gets the operating system.
        /// </summary>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        public string GetOperatingSystem()
        {
            string result = string.Empty;
            // Read before the platform check; it picks which registry path is used if the WMI
            // caption is empty.
            bool is64BitOperatingSystem = Environment.Is64BitOperatingSystem;

            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }

            try
            {
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_OPERATING_SYSTEM);
                ManagementObjectCollection wmiCollection = wmiSearcher.Get();
                using (ManagementObjectCollection.ManagementObjectEnumerator wmiObjects = wmiCollection.GetEnumerator())
                {
                    while (wmiObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;
                        // Caption of the first Win32_OperatingSystem instance that has one; the
                        // loop stops at the first non-empty value.
                        result = GetWMIObjectProperty(wmiObject, "Caption");
                        if (!string.IsNullOrEmpty(result))
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            // Falls back to the registry productName value only when WMI gave nothing.
            if (string.IsNullOrEmpty(result))
            {
                try
                {
                    if (is64BitOperatingSystem)
                    {
                        // On a 64-bit OS the read goes through RegistryStringReader with an
                        // explicit hive instead of Registry.LocalMachine.
                        result = RegistryStringReader.ReadString(RegHive.HKEY_LOCAL_MACHINE, @"Software\Microsoft\Windows NT\CurrentVersion", "productName");
                    }
                    // The direct Registry.LocalMachine read runs only on a 32-bit OS; on 64-bit an
                    // empty helper result stays empty.
                    if (string.IsNullOrEmpty(result) && !is64BitOperatingSystem)
                    {
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
                        {
                            // A missing key makes key null and throws here; the catch leaves
                            // result empty.
                            result = (string)key.GetValue("productName");
                        }
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        public string GetServiceLogonInfo(string serviceName)
        {
            string result = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                // Returns null off Windows, unlike most methods here, which return an empty
                // string; callers must handle both.
                return null;
            }

            try
            {
                // Escapes backslashes and single quotes so the name fits inside the WQL string
                // literal; a name containing a quote is sent with that quote backslash-escaped. A
                // null name becomes empty and matches no service.
                string escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                var query = new SelectQuery(String.Format("select name, startname from Win32_Service where name = '{0}'", escapedServiceName));
                using (var searcher = new ManagementObjectSearcher(query))
                using (var objects = searcher.Get().GetEnumerator())
                {
                    while (objects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)objects.Current;
                        // Only the first matching service is read; a null startname throws and
                        // falls through to the empty result.
                        result = wmiObject["startname"].ToString();
                        return result;
                    }
                }
            }
            catch
            {
            }
            return string.Empty;
        }



        /// <summary>
        /// Gets the USB serial number.
        /// </summary>
        /// <returns></returns>
        public string GetUSBSerialNumber()
        {
            // Uses the directory of the assembly that called this method, so the USB lookup
            // targets the drive that assembly was loaded from.
            Assembly callingAssembly = Assembly.GetCallingAssembly();
            string currAssembly = Path.GetDirectoryName(callingAssembly.Location);
            string result = GetUSBSerialNumber(currAssembly);
            return result;
        }

        public string GetUSBSerialNumber(string path)
        {
            string result = "";

            if (!OperatingSystem.IsWindows())
            {
                // Returns null off Windows but an empty string when no USB drive matches.
                return null;
            }

            try
            {
                // Only the root of the path matters; for example a path under E:\ gives "E:\", and
                // only its first character is compared later.
                string deviceName = Path.GetPathRoot(path);
                var wmiSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'");
                using (var managementObjects = wmiSearcher.Get().GetEnumerator())
                {
                    while (managementObjects.MoveNext())
                    {
                        ManagementObject wmiObject = (ManagementObject)managementObjects.Current;
                        // The physical-media instance whose Tag equals the disk's DeviceID carries
                        // the serial number for that disk.
                        ManagementObject mobject = new ManagementObject(string.Concat("Win32_PhysicalMedia.Tag='", wmiObject["DeviceID"]?.ToString(), "'"));
                        string mgmtPath = this.GetManagementPath(wmiObject);
                        // Compares just the first character of the drive letter returned by
                        // GetManagementPath with the path root, ignoring case, so "e:" matches
                        // "E:\".
                        bool matchOk = string.Compare(mgmtPath, 0, deviceName, 0, 1, true) == 0;
                        if (matchOk)
                        {
                            // The first USB disk whose drive letter matches wins; a null
                            // SerialNumber throws and the catch returns empty.
                            string serialNumber = mobject[WQL_SERIAL_NUMBER].ToString();
                            result = serialNumber;
                            return result;
                        }
                    }
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        [SupportedOSPlatform("windows")]
        private string GetManagementPath(ManagementObject managementObject)
        {
            try
            {
                // Walks from the disk drive to its partitions through the
                // Win32_DiskDriveToDiskPartition association, then from each partition to its
                // logical disks.
                string query = string.Concat("Associators of {Win32_DiskDrive.DeviceID='", managementObject.Properties["DeviceID"].Value.ToString(), "'}where AssocClass=Win32_DiskDriveToDiskPartition");
                ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(query);
                // Timeouts are infinite, so a stalled WMI provider blocks the caller with no
                // limit.
                managementObjectSearcher.Options.Timeout = ManagementOptions.InfiniteTimeout;
                using (ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator = managementObjectSearcher.Get().GetEnumerator())
                {
                    while (managementObjectEnumerator.MoveNext())
                    {
                        ManagementObject managementObject2 = (ManagementObject)managementObjectEnumerator.Current;
                        // Writes each partition's DeviceID and BootPartition to the console as it
                        // goes; a null property throws and ends the walk with an empty result.
                        Console.WriteLine("DeviceID: {0}  BootPartition: {1}", managementObject2.Properties["DeviceID"].Value.ToString(), managementObject2.Properties["BootPartition"].Value.ToString());
                        string query2 = string.Concat("Associators of {Win32_DiskPartition.DeviceID='", managementObject2.Properties["DeviceID"].Value.ToString(), "'} where AssocClass=Win32_LogicalDiskToPartition");
                        ManagementObjectSearcher managementObjectSearcher2 = new ManagementObjectSearcher(query2);
                        managementObjectSearcher2.Options.Timeout = ManagementOptions.InfiniteTimeout;
                        using (ManagementObjectCollection.ManagementObjectEnumerator managementObjectEnumerator2 = managementObjectSearcher2.Get().GetEnumerator())
                        {
                            while (managementObjectEnumerator2.MoveNext())
                            {
                                ManagementBaseObject managementObject3 = managementObjectEnumerator2.Current;
                                // Returns the Name of the first logical disk on the first
                                // partition that has one, a drive letter such as "E:".
                                return managementObject3.Properties[WQL_NAME].Value.ToString();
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

        [SupportedOSPlatform("windows")]
        private Queue GetWmiNetworkAdapters()
        {
            // The queue keeps the adapters in WMI order, and callers rely on that order to define
            // the "first" MAC address.
            Queue queue = new Queue();

            try
            {
                // Keeps only adapters with a NetConnectionStatus value, which filters out many
                // virtual adapters that report none.
                string wql = WQL_SELECT_NETWORK_ADAPTER;
                SelectQuery oQuery = new SelectQuery(wql);
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(oQuery))
                using (ManagementObjectCollection.ManagementObjectEnumerator mobjEnumerator = managementObjectSearcher.Get().GetEnumerator())
                {
                    while (mobjEnumerator.MoveNext())
                    {
                        ManagementObject mobj = (ManagementObject)mobjEnumerator.Current;

                        // The ManagementObjects are stored before the searcher and enumerator are
                        // disposed; callers still read properties from them afterwards.
                        queue.Enqueue(mobj);
                    }
                }
            }
            catch
            {
            }
            // A failed query returns the adapters queued so far, possibly none, rather than null.
            return queue;
        }

        [SupportedOSPlatform("windows")]
        private bool GetWMIObjectBoolProperty(ManagementObject managementObject, string propertyName)
        {
            // Returns false when the object or property is null or the value cannot be unboxed as
            // bool.
            bool result = false;
            try
            {
                if (managementObject != null)
                {
                    object value = managementObject[propertyName];
                    if (value != null)
                    {
                        result = (bool)value;
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        [SupportedOSPlatform("windows")]
        private uint GetWMIObjectUIntProperty(ManagementObject managementObject, string propertyName)
        {
            // Unboxing needs the exact boxed type, so a property boxed as any other numeric type
            // throws inside the try and reads as 0.
            uint result = 0u;
            try
            {
                if (managementObject != null)
                {
                    object value = managementObject[propertyName];
                    if (value != null)
                    {
                        result = (uint)value;
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        [SupportedOSPlatform("windows")]
        private string GetWMIObjectProperty(ManagementObject managementObject, string propertyName)
        {
            // Every string read from WMI in this class goes through here, so callers can treat the
            // result as never null.
            string result = string.Empty;
            try
            {
                if (managementObject != null)
                {
                    object value = managementObject[propertyName];
                    if (value != null)
                    {
                        // A non-string value such as a number or an array fails this cast and is
                        // turned into an empty string by the catch.
                        result = (string)value;
                    }
                }
            }
            catch
            {
                result = string.Empty;
            }
            // Covers a null coming from the cast itself, so the never-null rule holds on every
            // path.
            if (result == null)
            {
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Gets the terminal server.
        /// </summary>
        /// <returns></returns>
        public bool RunningOnTerminalServer()
        {
            bool result = false;

            try
            {
                // True inside a Remote Desktop session; any failure reading the flag reads as
                // false.
                result = SystemInformation.TerminalServerSession;
            }
            catch
            {
            }
            return result;
        }

        public string GetLoggedInUser(out string errorMessage)
        {
            // errorMessage is always empty here; WindowsIdentity failures are not caught and reach
            // the caller.
            errorMessage = String.Empty;

            string userName = string.Empty;

            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }

            WindowsPrincipal wp = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            if (wp != null)
            {
                userName = wp.Identity.Name;
            }

            if (string.IsNullOrEmpty(userName))
            {
                return string.Empty;
            }

            return userName;

        }

        public string GetTerminalServerUniqueIdentifier()
        {
            string result = string.Empty;
            // Outside a terminal session the identifier is empty; only terminal sessions get a
            // per-session ID.
            bool isTerminalServerSession = SystemInformation.TerminalServerSession;

            if (isTerminalServerSession)
            {
                int sessionId = Process.GetCurrentProcess().SessionId;
                string hostName = Dns.GetHostName();
                string userName = string.Empty;

                if (OperatingSystem.IsWindows())
                {
                    WindowsPrincipal wp = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    userName = wp.Identity.Name;
                }

                result = string.Concat(new string[] { sessionId.ToString(), "_", hostName, "_", userName });
            }

            return result;
        }



        #region UniqueSystemIdentifier



        public string GetFirstCPUID_Obsolete()
        {
            // Returns the first non-empty processor ID only, unlike GetCPUIDs_Obsolete, which
            // joins them all.
            string result = "";

            if (!OperatingSystem.IsWindows())
            {
                return String.Empty;
            }

            try
            {
                {
                    ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(WQL_SELECT_PROCESSOR);
                    var wmiCollection = wmiSearcher.Get();
                    using (var wmiObjects = wmiCollection.GetEnumerator())
                    {
                        while (wmiObjects.MoveNext())
                        {
                            ManagementObject wmiObject = (ManagementObject)wmiObjects.Current;
                            result = GetWMIObjectProperty(wmiObject, WQL_PROCESSOR_ID);

                            if (!string.IsNullOrEmpty(result))
                            {
                                return result;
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



        public bool IsValidIdentifier1(string identifier)
        {
            try
            {
                // Rejects null, empty and whitespace-only values before any list check.
                if (string.IsNullOrWhiteSpace(identifier))
                {
                    return false;
                }

                // Lowercasing and trimming apply to every check that follows, including the
                // exception list.
                identifier = identifier.ToLower().Trim();

                // Values of two characters or fewer are rejected; "ab" fails while "abc" reaches
                // the blocklists.
                if (identifier.Length <= 2)
                {
                    return false;
                }

                // Any lowercase prefix in the first start-with list rejects the value; for example
                // "none123" fails on "none".
                foreach (string startWith in invalidUniqueSystemIdentifiersStartsWith1)
                {
                    bool matchOk = identifier.StartsWith(startWith);
                    if (matchOk)
                    {
                        return false;
                    }
                }


                // A substring hit anywhere rejects the value, so "x12345678y" fails on "12345678".
                foreach (string contains in invalidUniqueSystemIdentifiersContains1)
                {
                    bool matchOk = (identifier.Contains(contains));
                    if (matchOk)
                    {
                        return false;
                    }
                }

                foreach (string exactMatch in invalidUniqueSystemIdentifiersExactMatch1)
                {
                    bool matchOk = 0 == string.Compare(exactMatch, identifier, true);
                    if (matchOk)
                    {
                        return false;
                    }
                }

            }
            catch { }

            // A value that passes all blocklists can still be rejected when it contains one of the
            // configured exception substrings.
            if (!IsValidUniqueSystemIdentifierException(identifier))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified identifier is valid identifier2.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <returns></returns>
        public bool IsValidIdentifier2(string identifier)
        {
            try
            {
                // The first-pass checks run first; only values they accept reach the stricter
                // second lists.
                if (!IsValidIdentifier1(identifier))
                {
                    return false;
                }

                // These checks use identifier as passed in, not the lowercased copy made inside
                // IsValidIdentifier1, so start-with and contains matching here is case-sensitive.
                foreach (string startWith in invalidUniqueSystemIdentifiersStartsWith2)
                {
                    bool matchOk = identifier.StartsWith(startWith);
                    if (matchOk)
                    {
                        return false;
                    }
                }
                foreach (string contains in invalidUniqueSystemIdentifiersContains2)
                {
                    bool matchOk = (identifier.Contains(contains));
                    if (matchOk)
                    {
                        return false;
                    }
                }

                // Exact matches ignore case; "serial#" and "SERIAL#" are both rejected.
                foreach (string exactMatch in invalidUniqueSystemIdentifiersExactMatch2)
                {
                    bool matchOk = 0 == string.Compare(exactMatch, identifier, true);
                    if (matchOk)
                    {
                        return false;
                    }
                }

            }
            catch { }

            return true;
        }


        private bool IsValidUniqueSystemIdentifierException(string a)
        {
            try
            {
                // With no exception list configured, every value passes.
                if (exceptionsUniqueSystemIdentifiers == null)
                {
                    return true;
                }

                foreach (var each in exceptionsUniqueSystemIdentifiers)
                {
                    // Case-sensitive substring test against the lowercase entries;
                    // IsValidIdentifier1 passes an already lowercased value. An empty entry, as a
                    // doubled comma produces, is contained in every string and so rejects every
                    // value.
                    bool matchOk = a.Contains(each);
                    if (matchOk)
                    {
                        return false;
                    }
                }
            }
            catch
            {
            }


            return true;
        }

        public string UniqueSystemIdentifierExceptions
        {
            set
            {
                // The raw text is kept for the getter even when it is null or empty.
                this.exceptionsUniqueSystemIdentifiersCsv = value;
                // A null or empty value leaves the parsed list as it was, so the getter text and
                // the active list can differ.
                if (!string.IsNullOrEmpty(value))
                {
                    // Entries are split on commas and not trimmed; "vm-, test" gives "vm-" and "
                    // test", with the leading space kept.
                    string[] onlist = value.Split(',', StringSplitOptions.None);

                    exceptionsUniqueSystemIdentifiers = new List<string>();
                    foreach (var item in onlist)
                    {
                        // Lowercased to match the lowercased identifier that IsValidIdentifier1
                        // checks them against.
                        exceptionsUniqueSystemIdentifiers.Add(item.ToLower());
                    }
                }
            }
            get
            {
                return this.exceptionsUniqueSystemIdentifiersCsv;
            }
        }


        /// <summary>
        /// Gets the unique system identifier.
        /// </summary>
        /// <returns></returns>
        public string GetUniqueSystemIdentifier1()
        {
            // Tries sources from most to least stable and returns the first that passes
            // IsValidIdentifier1; the machine name is the final fallback, even if it would fail
            // validation.
            string Identifier = string.Empty;

            // Inside a container flagged by the environment variable, the host name is taken as
            // is, with no validation.
            if (RunningInDockerContainer())
            {
                Identifier = GetMachineName();
                if (!string.IsNullOrEmpty(Identifier))
                {
                    return Identifier;
                }
            }

            // The SMBIOS UUID is tried only when a hypervisor is detected; physical machines go
            // straight to the motherboard serial.
            if (RunningOnVM())
            {
                Identifier = GetSMBiosUUID();
                if (IsValidIdentifier1(Identifier))
                {
                    return Identifier;
                }
            }

            Identifier = GetMotherBoardSerialNumber();

            if (IsValidIdentifier1(Identifier))
            {
                return Identifier;
            }

            Identifier = GetSystemEnclosureSerialNumber();

            if (IsValidIdentifier1(Identifier))
            {
                return Identifier;
            }

            Identifier = GetBIOSSerialNumber();

            if (IsValidIdentifier1(Identifier))
            {
                return Identifier;
            }

            Identifier = GetComputerSystemSerialNumber();


            if (IsValidIdentifier1(Identifier))
            {
                return Identifier;
            }

            // The volume serial is trimmed on return, as in the later fallback steps.
            Identifier = GetFirstVolumeSerialNumber();

            if (IsValidIdentifier1(Identifier))
            {
                return Identifier.Trim();
            }

            Identifier = GetFirstMACAddress();


            // When the first MAC address is rejected too, the machine name is used whether or not
            // it would pass validation.
            if (!IsValidIdentifier1(Identifier))
            {
                Identifier = GetMachineName();
            }

            return Identifier.Trim();

        }

        /// <summary>
        /// Gets the unique combined system identifier.
        /// </summary>
        /// <returns></returns>
        public string GetUniqueCombinedSystemIdentifier(int licenseBinding)
        {
            // Appends each enabled and accepted source followed by "::", in a fixed order
            // regardless of flag order; with the motherboard and computer-name flags set and both
            // accepted, the result is the two values each followed by "::", trailing separator
            // included.
            string result = string.Empty;
            string separator = "::";
            string nextCombinedIdentifier = string.Empty;

            // Each block runs only when its bit is set in licenseBinding; rejected values are
            // skipped silently, leaving no empty slot or separator behind.
            bool nextRun = (licenseBinding & (int)ECombinedLicenseBinding.VmBiosUUID) != 0;
            if (nextRun)
            {
                // Unlike GetUniqueSystemIdentifier1, the UUID is used here without first checking
                // RunningOnVM.
                nextCombinedIdentifier = GetSMBiosUUID();
                bool nextRunOk = IsValidIdentifier2(nextCombinedIdentifier);
                if (nextRunOk)
                {
                    result = string.Concat(result, nextCombinedIdentifier);
                    result = string.Concat(result, separator);
                }
            }

            bool mbsnRun = (licenseBinding & (int)ECombinedLicenseBinding.MotherBoardSerialNumber) != 0;
            if (mbsnRun)
            {
                nextCombinedIdentifier = GetMotherBoardSerialNumber();
                // The motherboard serial is checked with the looser IsValidIdentifier1; every
                // other source uses IsValidIdentifier2.
                bool mbsnOk = IsValidIdentifier1(nextCombinedIdentifier);
                if (mbsnOk)
                {
                    result = string.Concat(result, nextCombinedIdentifier);
                    result = string.Concat(result, separator);
                }
            }

            bool sesnRun = (licenseBinding & (int)ECombinedLicenseBinding.SystemEnclosureSerialNumber) != 0;
            if (sesnRun)
            {
                nextCombinedIdentifier = GetSystemEnclosureSerialNumber();
                bool sesnOk = IsValidIdentifier2(nextCombinedIdentifier);
                if (sesnOk)
                {
                    result = string.Concat(result, nextCombinedIdentifier);
                    result = string.Concat(result, separator);
                }
            }

            bool biossnRun = (licenseBinding & (int)ECombinedLicenseBinding.BIOSSerialNumber) != 0;
            if (biossnRun)
            {
                nextCombinedIdentifier = GetBIOSSerialNumber();
                bool biossnOk = IsValidIdentifier2(nextCombinedIdentifier);
                if (biossnOk)
                {
                    result = string.Concat(result, nextCombinedIdentifier);
                    result = string.Concat(result, separator);
                }
            }
            bool csnRun = (licenseBinding & (int)ECombinedLicenseBinding.ComputerSytemSerialNumber) != 0;
            if (csnRun)
            {
                nextCombinedIdentifier = GetComputerSystemSerialNumber();

                bool csnOk = IsValidIdentifier2(nextCombinedIdentifier);
                if (csnOk)
                {
                    result = string.Concat(result, nextCombinedIdentifier);
                    result = string.Concat(result, separator);
                }
            }

            bool fvsnRun = (licenseBinding & (int)ECombinedLicenseBinding.FirstVolumeSerialNumber) != 0;
            if (fvsnRun)
            {
                nextCombinedIdentifier = GetFirstVolumeSerialNumber();
                if (IsValidIdentifier2(nextCombinedIdentifier))
                {
                    result = string.Concat(result, nextCombinedIdentifier);
                    result = string.Concat(result, separator);
                }
            }
            bool fmanRun = (licenseBinding & (int)ECombinedLicenseBinding.FirstMacAddress) != 0;
            if (fmanRun)
            {
                nextCombinedIdentifier = GetFirstMACAddress();
                if (IsValidIdentifier2(nextCombinedIdentifier))
                {
                    result = string.Concat(result, nextCombinedIdentifier);
                    result = string.Concat(result, separator);
                }
            }

            bool cnRun = (licenseBinding & (int)ECombinedLicenseBinding.ComputerName) != 0;
            if (cnRun)
            {
                nextCombinedIdentifier = GetMachineName();
                if (IsValidIdentifier2(nextCombinedIdentifier))
                {
                    result = string.Concat(result, nextCombinedIdentifier);
                    result = string.Concat(result, separator);
                }

            }
            // Trim removes only whitespace, so the trailing "::" stays; with no flag set or no
            // value accepted the result is empty.
            return result.Trim();

        }
        /// <summary>
        /// Gets the unique system identifier.
        /// </summary>
        /// <returns></returns>
        public string GetUniqueSystemIdentifier2()
        {
            string decisionLog;
            // The decision log is discarded; use GetUniqueSystemIdentifierEx2 to see why a source
            // was chosen.
            return GetUniqueSystemIdentifierEx2(out decisionLog);
        }

        public string GetUniqueSystemIdentifierEx2(out string decisionLog)
        {
            // All enables every source, giving the full priority chain.
            return GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding.All, out decisionLog);
        }



        /// <summary>
        /// Gets the unique combined system identifier.
        /// </summary>
        /// <returns></returns>
        public string GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding combinedLicenseBinding, out string decisionLog)
        {
            // Walks the enabled sources in a fixed priority order and returns the first value that
            // IsValidIdentifier2 accepts, recording each attempt in decisionLog.
            string result = string.Empty;
            decisionLog = string.Empty;

            StringBuilder log = new StringBuilder();

            try
            {

                // The container check runs only when the DockerContainer bit is set, and it
                // accepts the machine name with no validation.
                bool isDockerContainerOnly = ((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.DockerContainer) != 0;
                if (isDockerContainerOnly)
                {
                    if (RunningInDockerContainer())
                    {
                        result = GetMachineName();
                        bool isSNOk = !string.IsNullOrEmpty(result);
                        if (isSNOk)
                        {
                            log.AppendFormat("GetUniqueSystemIdentifier2: Using DockerContainer SN: {0}. ", result);
                            return result;
                        }
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Not running in DockerContainer. ");
                    }
                }


                // The VM UUID is tried only when its flag is set and a hypervisor is detected; a
                // rejected UUID falls through to the hardware serials.
                bool isVmBiosUUIDOnly = ((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.VmBiosUUID) != 0;
                if (isVmBiosUUIDOnly)
                {
                    if (RunningOnVM())
                    {
                        result = GetSMBiosUUID();
                        bool isSNOk = IsValidIdentifier2(result);
                        if (!isSNOk)
                        {
                            log.AppendFormat("GetUniqueSystemIdentifier2: VM BIOS UUID rejected: {0}. ", result);

                        }
                        else
                        {
                            log.AppendFormat("GetUniqueSystemIdentifier2: Detected VM - Extracted BiosUUID: {0}. ", result);
                            return result;
                        }
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Not running in VM. ");
                    }
                }

                bool isMbsnOnly = ((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.MotherBoardSerialNumber) != 0;
                if (isMbsnOnly)
                {
                    // The Ex variant is used so the WMI error text can go into the log when the
                    // serial is rejected.
                    result = GetMotherBoardSerialNumberEx(out string errMessage);
                    bool isSNOk = IsValidIdentifier2(result);
                    if (!isSNOk)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Motherboard SN rejected: {0}. Error: {1}", result, errMessage);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted Motherboard SN: {0}.", result);
                        return result;
                    }
                }

                bool isSesnOnly = ((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.SystemEnclosureSerialNumber) != 0;
                if (isSesnOnly)
                {
                    result = GetSystemEnclosureSerialNumberEx(out string errMessage);
                    bool isSNOk = IsValidIdentifier2(result);
                    if (!isSNOk)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: System Enclosure SN rejected: {0}. Error: {1}", result, errMessage);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted System Enclosure SN: {0}. ", result);
                        return result;
                    }
                }

                bool isBiosSnOnly = ((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.BIOSSerialNumber) != 0;
                if (isBiosSnOnly)
                {
                    result = GetBIOSSerialNumberEx(out string errMessage);
                    bool isSNOk = IsValidIdentifier2(result);
                    if (!isSNOk)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: BIOD SN rejected: {0}. Error: {1}", result, errMessage);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted BIOS SN: {0}. ", result);
                        return result;
                    }
                }
                bool isCsnOnly = ((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.ComputerSytemSerialNumber) != 0;
                if (isCsnOnly)
                {
                    result = GetComputerSystemSerialNumberEx(out string errMessage);

                    bool isSNOk = IsValidIdentifier2(result);
                    if (!isSNOk)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Computer System SN rejected: {0}. Error: {1} ", result, errMessage);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer System SN: {0}. ", result);
                        return result;
                    }
                }


                // The volume serial and the MAC address are trimmed on return; the earlier serials
                // come back already trimmed from their readers.
                bool isFvsOnly = ((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.FirstVolumeSerialNumber) != 0;
                if (isFvsOnly)
                {
                    result = GetFirstVolumeSerialNumber();
                    bool isSNOk = IsValidIdentifier2(result);
                    if (!isSNOk)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: First Volume SN rejected: {0}. ", result);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Volume SN: {0}. ", result);
                        return result.Trim();
                    }
                }

                bool isFmOnly = ((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.FirstMacAddress) != 0;
                if (isFmOnly)
                {
                    result = GetFirstMACAddress();
                    bool isSNOk = IsValidIdentifier2(result);
                    if (!isSNOk)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: First MAC address rejected: {0}. ", result);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Mac Address: {0}. ", result);
                        return result.Trim();
                    }
                }

                // Computer name is the last source and has no early return; when it is enabled,
                // result holds the name even if it was rejected.
                bool isCnOnly = ((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.ComputerName) != 0;
                if (isCnOnly)
                {
                    result = GetMachineName();
                    bool isSNOk = IsValidIdentifier2(result);
                    if (!isSNOk)
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Computer Name rejected: {0}. ", result);
                    }
                    else
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer Name: {0}. ", result);
                    }
                }

                // When nothing was accepted, this returns the last value tried, trimmed, which may
                // be a rejected or empty string; it is empty only when no source was enabled.
                return result.Trim();

            }

            finally
            {
                // Runs on every exit, including the early returns, so decisionLog always reflects
                // the attempts made.
                decisionLog = log.ToString();
            }

        }

        public bool IsRunningAsUwp()
        {
            // Always false; there is no detection logic.
            bool result = false;

            return result;
        }

        private bool IsWindows7OrEarlier
        {
            get
            {
                // Combines major and minor into one number: 6.1 gives 6 + 1/10 = 6.1, which
                // counts; 6.2 gives 6.2, which does not.
                int major = Environment.OSVersion.Version.Major;
                int minor = Environment.OSVersion.Version.Minor;
                double version = major + minor / 10d;
                bool result = version <= 6.1;
                return result;
            }
        }
        #endregion

        public void AddInvalidUniqueSystemIdentifiers(string identifier)
        {
            // Entries go into the first-pass start-with list and are compared with the lowercased
            // identifier, so only lowercase entries can ever match; null or empty input is
            // ignored.
            if (!string.IsNullOrEmpty(identifier))
            {
                try
                {
                    invalidUniqueSystemIdentifiersStartsWith1.Add(identifier);
                }
                catch { }
            }
        }

        public bool RunningInDockerContainer()
        {
            bool result = false;
            // The container flag comes only from this environment variable; no file or cgroup
            // probing is done.
            string ctrId = Environment.GetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER");

            if (!string.IsNullOrEmpty(ctrId))
            {
                try
                {
                    // bool.Parse accepts "true" or "false" in any case, with surrounding
                    // whitespace; any other text throws, and the catch leaves the result false.
                    result = bool.Parse(ctrId);
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Determines whether [is in subnet] [the specified ip address].
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <returns></returns>
        public bool IsInSubnet(string ipAddress, string subnetMask)
        {
            bool result = false;

            try
            {
                // Checks whether ipAddress falls in the network given in CIDR form
                // "address/prefix" by comparing the first prefix bits. Malformed input or a
                // missing "/prefix" throws inside the try and returns false.
                IPAddress address = System.Net.IPAddress.Parse(ipAddress);

                IPAddress mask;
                Int32 maskValue;
                byte[] IpAdressBytes;
                byte[] SubnetMaskBytes;
                int NoCompleteFilledOctet;
                int Index;
                byte MaskByte;
                const int FullByte = 255;
                bool isInSameSubnet = true;

                //Parse the subnet assuming it to be in CIDR format
                mask = System.Net.IPAddress.Parse(subnetMask.Split('/')[0]);
                // The prefix length after the slash sets how many leading bits must match.
                maskValue = int.Parse(subnetMask.Split('/')[1]);

                IpAdressBytes = address.GetAddressBytes();
                SubnetMaskBytes = mask.GetAddressBytes();

                // An IPv4 address against an IPv6 network differs in byte length; the exception is
                // caught and the answer is false.
                if (IpAdressBytes.Length != SubnetMaskBytes.Length)
                {
                    throw new ArgumentException("Length of IP address and subnet mask do not match.");
                }

                // Whole bytes covered by the prefix must match exactly; /24 compares the first
                // three bytes.
                NoCompleteFilledOctet = maskValue / 8;

                for (Index = 0; Index < NoCompleteFilledOctet; Index++)
                {
                    isInSameSubnet = (IpAdressBytes[Index] == SubnetMaskBytes[Index]);
                    if (false == isInSameSubnet)
                    {
                        return false;
                    }
                }

                //Means subnet mask not a multiple of octet boundary
                if ((maskValue % 8) > 0)
                {
                    // Remaining bits are compared through a high-bit mask; with /20 the prefix
                    // covers two full bytes and 4 bits, giving 255 << 4 = 240, so a third byte of
                    // 17 matches a network byte of 16 because 17 & 240 = 16.
                    MaskByte = (byte)(FullByte << (8 - (maskValue % 8)));

                    isInSameSubnet = ((IpAdressBytes[NoCompleteFilledOctet] & MaskByte) == (SubnetMaskBytes[NoCompleteFilledOctet] & MaskByte));

                    if (false == isInSameSubnet)
                    {
                        return false;
                    }
                }


                // Reached only when every covered bit matched; bits past the prefix are ignored.
                result = true;
            }
            catch { }
            return result;
        }

        #region GetGeographicLocation


        /// <summary>
        /// Reads the web page.
        /// </summary>
        /// <param name="requestUrl">The request URL.</param>
        /// <returns></returns>
        private string ReadWebPage(string requestUrl)
        {

            try
            {
#pragma warning disable SYSLIB0014 // Type or member is obsolete
                // Uses WebClient with its obsolete warning suppressed; any network or read failure
                // returns an empty string.
                WebClient client = new WebClient();
#pragma warning restore SYSLIB0014 // Type or member is obsolete
                using (var stream = client.OpenRead(requestUrl))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
            }
            return String.Empty;
        }

        /// <summary>
        /// Gets the country name.
        /// </summary>
        /// <param name="serviceUrl">The  service URL.</param>
        /// <param name="apiKey">The API key.</param>
        /// <returns></returns>
        public string GetGeographicLocation(string serviceUrl, string ipAddress, string apiKey, out string json)
        {
            string requestUrl = String.Empty;
            bool jsonOk = false;
            json = string.Empty;

            if (!string.IsNullOrEmpty(serviceUrl) && !string.IsNullOrEmpty(ipAddress))
            {
                try
                {
                    // The request URL is serviceUrl/ipAddress?access_key=apiKey, with nothing
                    // escaped, so the caller must pass URL-safe values.
                    requestUrl = string.Format("{0}/{1}?access_key={2}", serviceUrl, ipAddress, apiKey);

                    // json keeps the raw response for the caller even when the lookup fails later.
                    json = this.ReadWebPage(requestUrl);

                    jsonOk = !string.IsNullOrEmpty(json);

                    if (jsonOk)
                    {
                        var jsonNode = System.Text.Json.Nodes.JsonNode.Parse(json);
                        // A missing or non-boolean "success" throws on the cast, and the catch
                        // then returns an empty string.
                        bool ok = jsonNode != null && (bool)jsonNode["success"];
                        if (ok)
                        {
                            // Returns the text of the "country_code" field; a response with
                            // success true but no country_code throws and yields an empty string.
                            var resCc = jsonNode["country_code"].ToString();
                            var nextCountry = resCc;
                            return nextCountry;
                        }
                    }
                }

                catch (Exception)
                {
                }
            }
            return String.Empty;

        }

        #endregion

        /// <summary>
        /// Each state has an explicit integer value, so the numbers stay stable if members are
        /// reordered or added.
        /// </summary>
        private enum ProbeState : int
        {
            Unknown = 0,
            Pending = 1,
            Ready = 2,
            Running = 3,
            Complete = 4,
            Failed = 5,
            Cancelled = 6,
        }

    }
}
