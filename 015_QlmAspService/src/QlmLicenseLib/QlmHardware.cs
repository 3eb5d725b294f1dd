/*
 * Reads hardware and system identifiers through WMI queries, the registry and environment
 * variables. It detects virtual-machine and remote-session hosts and picks a license-binding
 * identifier from the values it reads. Each reader first checks Factory.Instance.OSSupported, then
 * runs its query and reads properties through GetPropertyValue. Failures are swallowed and turned
 * into an empty result or an error message. The GetUniqueSystemIdentifier methods call these
 * readers in a fixed order and keep the first value that passes IsValidIdentifier1 or
 * IsValidIdentifier2, while the combined variant joins every selected value. The validators share
 * per-instance filter lists that AddInvalidUniqueSystemIdentifiers and the
 * UniqueSystemIdentifierExceptions setter change, so later calls on the same instance see those
 * changes.
 */
using Microsoft.Win32;
using System.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Text.Json.Nodes;
using static QlmLicenseLib.QlmLicense;
using System.IO;
using System.DirectoryServices.ActiveDirectory;
using System.Management;
using QlmDiagnosticsLogNs;
using static System.String;
using System.Runtime.Versioning;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class contains methods to detect whether the system is being run on a virtual machine
    /// and to read the hardware identifiers of the system.
    /// </summary>
    /// <remarks>
    /// There is no simple way to determine whether a system is running in a virtualized environment,
    /// but there are some methods that work in most cases. This class uses: checking for the model 
    /// of the computer and manufacturer of the computer using a WMI query.
    /// </remarks>
    [Guid("81E3115F-9F8C-47C8-9AB6-2DA6F317CF01")]
    [ComVisible(true)]
    [ProgId("Bratelor.QlmHardware")]
    [Serializable()]
    public class QlmHardware : IQlmHardware
    {

        #region Constants

        /// <summary>
        /// WMI namespace, queries and property names shared by the readers below; searchers built
        /// from a query alone, without WQL_ROOT_CIMV2, run against the searcher's default scope.
        /// </summary>
        private const string WQL_ROOT_CIMV2 = "root\\CIMV2";
        private const string WQL_SELECT_COMPUTER_SYSTEM = "SELECT * FROM Win32_ComputerSystem";
        private const string WQL_SELECT_OPERATING_SYSTEM = "SELECT * FROM Win32_OperatingSystem";
        private const string WQL_MANUFACTURER = "Manufacturer";
        /// <summary>
        /// These substrings are matched against lower-cased Manufacturer and Model values, so they
        /// must stay lower case for Contains to hit.
        /// </summary>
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
        /// <summary>
        /// The where clause on NetConnectionStatus decides which adapters reach
        /// QueueEnumerateNetworkAdapters, and therefore which MAC addresses GetFirstMACAddress and
        /// GetMACAddresses can ever return.
        /// </summary>
        private const string WQL_SELECT_NETWORK_ADAPTER = "select * from Win32_NetworkAdapter where NetConnectionStatus <> null";

        #endregion Constants

        /// <summary>
        /// Prefixes that make IsValidIdentifier1 reject an identifier, tested with StartsWith
        /// against its upper-cased copy; AddInvalidUniqueSystemIdentifiers appends to this list, so
        /// it is mutable per-instance state.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersStartsWith1 = new()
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

        /// <summary>
        /// Substrings that make IsValidIdentifier1 reject an identifier wherever they occur in its
        /// upper-cased copy, e.g. any value containing "12345678".
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersContains1 = new()
        {
            "12345678",
             "XXXXXXXX",
             "NULL",
        };

        //if value is an exact match ignore it
        private List<string> invalidUniqueSystemIdentifiersExactMatch1 = new();

        /// <summary>
        /// Second-tier prefixes applied only by IsValidIdentifier2, after every IsValidIdentifier1
        /// rule has passed; they are tested against the identifier exactly as the caller passed it.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersStartsWith2 = new()
        {
            "n/a",
            "oemchassisserialnumber",
            "00000000",
            "xxxxxxxx",
        };

        /// <summary>
        /// Second-tier substrings for IsValidIdentifier2, matched with Contains on the caller's
        /// original text rather than an upper-cased copy.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersContains2 = new()
        {
            "xxxxxxxx",
            "null",
            "defaultstring",
        };

        /// <summary>
        /// Values IsValidIdentifier2 rejects only on a whole, case-insensitive match, so "SERIAL#"
        /// is rejected but "serial#1" is not stopped by this list.
        /// </summary>
        private List<string> invalidUniqueSystemIdentifiersExactMatch2 = new()
        {
            "oem",
            "chassisserialnumber",
            "serial#",
            "0"
        };

        /// <summary>
        /// Lower-cased suffix list built by the UniqueSystemIdentifierExceptions setter; while it
        /// is null, IsValidExceptionIdentifier accepts every identifier.
        /// </summary>
        private List<string> exceptionsUniqueSystemIdentifiers = null;
        /// <summary>
        /// Raw comma-separated text last assigned to UniqueSystemIdentifierExceptions, returned
        /// unchanged by its getter.
        /// </summary>
        private string exceptionsUniqueSystemIdentifiersCsv = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmHardware"/> class.
        /// </summary>
        public QlmHardware()
        {
        }

        #region VM Detection
        /// <summary>
        /// Returns true if running on a virtual machine, false otherwise.
        /// </summary>
        public bool RunningOnVM()
        {
            // Reads each Win32_ComputerSystem row and reports a VM on the first row that passes
            // any of four tests: a microsoft manufacturer with a model containing "virtual", a
            // manufacturer containing WQL_VMWARE, a model containing WQL_VIRTUALBOX, or the exact
            // pair of literals in the last test. Example: "Microsoft Corporation" and "Virtual
            // Machine" lower-case to "microsoft corporation" and "virtual machine", which passes
            // the first test and returns true.
            bool isVM = false;
            string manufacturer = default, model = default;

            // When Factory.Instance.OSSupported rejects the WindowsVista level, no WMI query runs
            // and the answer is false.
            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return false;

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2,
                  WQL_SELECT_COMPUTER_SYSTEM))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject tmpMo in moc.Cast<ManagementObject>())
                        {
                            // GetPropertyValue never returns null, so ToLower cannot throw here; a
                            // missing property becomes an empty string and simply fails every test
                            // below.
                            manufacturer = ((string)GetPropertyValue(tmpMo, WQL_MANUFACTURER)).ToLower();
                            model = ((string)GetPropertyValue(tmpMo, WQL_MODEL)).ToLower();

                            //Hyper-V
                            if (IsNullOrWhiteSpace(manufacturer) == false)
                            {
                                if ((manufacturer.Contains(WQL_MICROSOFT)) &&
                                   (model.Contains("virtual")))
                                {
                                    // Setting the flag and breaking stops the scan at the first
                                    // matching row; later rows are not examined.
                                    isVM = true;
                                    if (isVM == true)
                                        break;
                                }
                            }
                            if (IsNullOrWhiteSpace(manufacturer) == false)
                            {
                                if (manufacturer.Contains(WQL_VMWARE))
                                {
                                    isVM = true;
                                    if (isVM == true)
                                        break;
                                }
                            }

                            if (IsNullOrWhiteSpace(model) == false)
                            {
                                if (model.Contains(WQL_VIRTUALBOX))
                                {
                                    isVM = true;
                                    if (isVM == true)
                                        break;
                                }
                            }

                            //RedHat_KVM
                            if ((IsNullOrWhiteSpace(manufacturer) == false) &&
                                (IsNullOrWhiteSpace(model) == false))
                            {
                                // These are equality tests, not Contains, so only a manufacturer
                                // and model that equal these literals exactly after lower-casing
                                // qualify.
                                if ((manufacturer == "red hat") &&
                                    (model == "kvm"))
                                {
                                    isVM = true;
                                    if (isVM == true)
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            // Any WMI failure is swallowed by the empty catch above, so a failed query reads the
            // same as "not a VM".
            return isVM;
        }

        /// <summary>
        /// Returns true if running on a VMWare virtual machine, false otherwise.
        /// </summary>
        public bool RunningOnVMWare()
        {
            // Same query as RunningOnVM but with only the manufacturer test; lower-casing is done
            // inline, so the stored manufacturer keeps its original case.
            bool isVM = false;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return false;

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2,
                     WQL_SELECT_COMPUTER_SYSTEM))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject tmpMo in moc.Cast<ManagementObject>())
                        {
                            string manufacturer = ((string)GetPropertyValue(tmpMo, WQL_MANUFACTURER));
                            if (manufacturer.ToLower().Contains(WQL_VMWARE))
                            {
                                isVM = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch { }

            return isVM;
        }

        /// <summary>
        /// Returns true if running on a Hyper V virtual machine, false otherwise.
        /// </summary>
        public bool RunningOnHyperV()
        {
            // Applies only the first test of RunningOnVM: the manufacturer must contain the
            // microsoft constant and the model must contain "virtual"; either alone returns false.
            bool isVM = false;
            string manufacturer = default, model = default;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return false;

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject tmpMo in moc.Cast<ManagementObject>())
                        {
                            manufacturer = ((string)GetPropertyValue(tmpMo, WQL_MANUFACTURER)).ToLower();
                            model = ((string)GetPropertyValue(tmpMo, WQL_MODEL)).ToLower();

                            if (IsNullOrWhiteSpace(manufacturer) == false)
                            {
                                if ((manufacturer.Contains(WQL_MICROSOFT) == true) &&
                                   (model.Contains("virtual")))
                                {
                                    isVM = true;

                                    if (isVM == true)
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return isVM;
        }

        /// <summary>
        /// Returns true if running on a VirtualBox virtual machine, false otherwise.
        /// </summary>
        public bool RunningOnVirtualBox()
        {
            // Checks only the model text, so a model containing WQL_VIRTUALBOX is enough whatever
            // the manufacturer reports.
            bool isVM = false;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return false;

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject tmpMo in moc.Cast<ManagementObject>())
                        {
                            string model = ((string)GetPropertyValue(tmpMo, WQL_MODEL));
                            if (model.ToLower().Contains(WQL_VIRTUALBOX))
                            {
                                isVM = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch { }

            return isVM;
        }

        /// <summary>
        /// Returns true if running on a KVM virtual machine, false otherwise.
        /// </summary>
        public bool RunningOnKVM()
        {
            // Applies only the exact-equality test of RunningOnVM; both values must be non-blank
            // and equal the two literals after lower-casing.
            bool isVM = false;
            string manufacturer = default, model = default;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return false;

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject tmpMo in moc.Cast<ManagementObject>())
                        {
                            manufacturer = ((string)GetPropertyValue(tmpMo, WQL_MANUFACTURER)).ToLower();
                            model = ((string)GetPropertyValue(tmpMo, WQL_MODEL)).ToLower();

                            if ((IsNullOrWhiteSpace(manufacturer) == false) &&
                                (IsNullOrWhiteSpace(model) == false))
                            {
                                if ((manufacturer == "red hat") &&
                                    (model == "kvm"))
                                {
                                    isVM = true;
                                    if (isVM == true)
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return isVM;
        }


        /// <summary>
        /// Returns true if running on a terminal server
        /// </summary>
        public bool RunningOnTerminalServer()
        {
            // SystemInformation.TerminalServerSession from Windows Forms reports whether the
            // process runs in a remote session; any exception while reading it leaves the result
            // false.
            var rc = false;
            try
            {
                rc = System.Windows.Forms.SystemInformation.TerminalServerSession;
            }
            catch { }

            return rc;
        }

        /// <summary>
        /// Get the logged in user
        /// </summary>
        public string GetLoggedInUser(out string errorMessage)
        {
            // errorMessage stays empty unless the name comes back blank; on an unsupported OS the
            // method returns an empty name without setting errorMessage.
            errorMessage = string.Empty;
            var userName = string.Empty;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            //Get the name of the current user... 
            WindowsPrincipal currentPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            if (currentPrincipal != null)
            {
                // The name comes from the WindowsIdentity of the current thread's process token,
                // read through a WindowsPrincipal wrapper.
                userName = currentPrincipal.Identity.Name;
            }

            if (string.IsNullOrWhiteSpace(userName))
            {
                // A blank name is paired with generic diagnostics text from QlmLogMessage so the
                // caller still gets some context.
                errorMessage = QlmLogMessage.GetDefaultAdditionalInfoForDiagnostics();
            }

            return userName;
        }

        /// <summary>
        /// Builds an identifier only inside a terminal session by joining the session id,
        /// Environment.UserName and the Windows identity name with underscores, e.g. session 2
        /// gives "2_&lt;account&gt;_&lt;identity name&gt;". Outside a session the result is empty,
        /// and on an unsupported OS the last part is empty, giving "2_&lt;account&gt;_".
        /// </summary>
        public string GetTerminalServerUniqueIdentifier()
        {
            var uniqueId = string.Empty;

            if (System.Windows.Forms.SystemInformation.TerminalServerSession)
            {
                // Including the session id makes two sessions of the same account produce
                // different identifiers.
                int sessionId = System.Diagnostics.Process.GetCurrentProcess().SessionId;
                var userAccount = string.Empty;
                var userName = string.Empty;

                userAccount = Environment.UserName;

                if (Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                {
                    userName = new WindowsPrincipal(WindowsIdentity.GetCurrent()).Identity.Name;
                }

                uniqueId = sessionId.ToString() + "_" + userAccount + "_" + userName;
            }

            return uniqueId;
        }

        /// <summary>
        /// Get first CPU ID - remove after all customers move over to GetCPUIds
        /// </summary>
        public string GetFirstCPUID_Obsolete()
        {
            // Returns the first non-blank ProcessorId in WMI enumeration order; if every CPU
            // reports a blank id, or the query fails, the result is empty.
            String strReturn = @"";

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    "Select * FROM " + "WIN32_Processor"))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        // Loop through each CPU gathering the information                  
                        foreach (ManagementObject mo in moc.Cast<ManagementObject>())
                        {
                            strReturn = (string)GetPropertyValue(mo, WQL_PROCESSOR_ID);

                            // Exit after the first CPU ID located
                            if (!string.IsNullOrWhiteSpace(strReturn))
                            {
                                return strReturn;
                            }
                        }
                    }
                }
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Get the IDs of all CPUs
        /// </summary>
        public string GetCPUIDs_Obsolete()
        {
            // Joins every non-blank ProcessorId with ';' in enumeration order, e.g. ids "A1" and
            // "B2" give "A1;B2"; the separator is added only once the result is non-empty, so
            // blank ids never leave empty slots.
            String strReturn = @"";

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    "Select * FROM " + "WIN32_Processor"))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        // Loop through each CPU gathering the information                  
                        foreach (ManagementObject mo in moc.Cast<ManagementObject>())
                        {
                            var cpuId = (string)GetPropertyValue(mo, WQL_PROCESSOR_ID);

                            if (!string.IsNullOrWhiteSpace(cpuId))
                            {
                                if (!string.IsNullOrWhiteSpace(strReturn))
                                    strReturn += ";";
                                strReturn += cpuId;
                            }
                        }
                    }
                }
            }
            catch { }

            return strReturn;
        }        

        /// <summary>
        /// Gets the volume serial number of the 'first' local volume.
        /// </summary>
        public string GetFirstVolumeSerialNumber()
        {
            // Queries local logical disks limited to the DriveType codes in the WHERE clause and
            // returns, upper-cased, the VolumeSerialNumber of the first disk that has both a
            // non-blank Name and a non-blank serial.
            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                ManagementScope theScope =
                 new ManagementScope("\\\\localhost\\ROOT\\CIMV2");
                ObjectQuery theQuery =
                 new ObjectQuery("SELECT * FROM Win32_LogicalDisk Where DriveType = 0 " +
                                 "or DriveType = 1 or DriveType = 3 " +
                                 "Or DriveType = 5");
                using (ManagementObjectSearcher moSearch = new ManagementObjectSearcher(theScope, theQuery))
                {
                    using (ManagementObjectCollection moCollection = moSearch.Get())
                    {
                        foreach (ManagementObject mo in moCollection.Cast<ManagementObject>())
                        {
                            // The inner try lets one unreadable disk be skipped while the loop
                            // goes on to the next.
                            try
                            {
                                if (!string.IsNullOrWhiteSpace((string)GetPropertyValue(mo, WQL_NAME)))
                                {
                                    string sn = (string)GetPropertyValue(mo, WQL_VOLUME_SERIAL_NUMBER);
                                    if (!string.IsNullOrWhiteSpace(sn))
                                    {
                                        return sn.ToUpper();
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }

            return string.Empty;
        }

        private string GetFirstVolumeInternal()
        {
            // Enumerates every Win32_LogicalDisk instance with no DriveType filter and returns the
            // first non-blank serial of a named disk as reported, without upper-casing.
            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                ManagementObjectCollection moList = new ManagementClass(WQL_LOGICAL_DISK).GetInstances();
                using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = moList.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject mo = (ManagementObject)enumerator.Current;
                        if (!string.IsNullOrWhiteSpace((string)GetPropertyValue(mo, WQL_NAME)))
                        {
                            string sn = (string)GetPropertyValue(mo, WQL_VOLUME_SERIAL_NUMBER);
                            if (!string.IsNullOrWhiteSpace(sn))
                            {
                                return sn;
                            }
                        }
                    }
                }
            }
            catch { }

            return string.Empty;
        }


        /// <summary>
        /// Gets the serial number of the specified volume.
        /// </summary>
        public string GetVolumeSerialNumber(string volumeName)
        {
            // Scans all logical disks and returns the serial of the first one whose Name equals
            // volumeName ignoring case, so "c:" matches "C:". The serial is returned as reported
            // and may be empty; no match or any error gives an empty string.
            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                ManagementObjectCollection moList = new ManagementClass(WQL_LOGICAL_DISK).GetInstances();
                //Compare to see if specified volume exists
                foreach (ManagementObject mo in moList)
                {
                    //Identifier comparison is case insensitive
                    if (string.Compare((string)GetPropertyValue(mo, WQL_NAME),
                        volumeName, true) == 0)
                        return (string)GetPropertyValue(mo, WQL_VOLUME_SERIAL_NUMBER);
                }
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Gets the SMBIOS UUID of the computer system product.
        /// </summary>
        public string GetSMBiosUUID()
        {
            // Connects explicitly to the local root\CIMV2 scope and reads UUID from every
            // Win32_ComputerSystemProduct row; each row overwrites text, so the last row's UUID is
            // returned, upper-cased.
            string text = string.Empty;
            string path = "localhost";
            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                ManagementScope scope = new ManagementScope(String.Format(
                    "\\\\{0}\\root\\CIMV2", path), null);
                scope.Connect();
                var query = new ObjectQuery("SELECT UUID FROM Win32_ComputerSystemProduct");
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject mo in moc.Cast<ManagementObject>())
                        {
                            // UUID is read directly rather than through GetPropertyValue, so a
                            // null value throws here and the catch leaves text holding whatever
                            // earlier rows set.
                            text = mo.GetPropertyValue("UUID").ToString();
                        }
                    }
                }
            }
            catch { }

            return text.ToUpper();
        }

        /// <summary>
        /// Gets the MAC address of the first network adapter in the list of adapters.
        /// </summary>
        public string GetFirstMACAddress()
        {
            // Separators are kept, e.g. "A1:B2-C3" comes back unchanged.
            return GetFirstMACAddress(false);
        }

        /// <summary>
        /// Gets the MAC address of the first network adapter in the list of adapters.
        /// </summary>
        public string GetFirstMACAddress(bool stripSeparator)
        {
            // Walks the adapters from QueueEnumerateNetworkAdapters in query order and returns the
            // first non-blank MACAddress. With stripSeparator, every ':' and '-' is removed, e.g.
            // "A1:B2-C3" becomes "A1B2C3".
            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                string[] replacements = new string[] { ":", "-" };
                System.Collections.IEnumerator queueEnumerator = QueueEnumerateNetworkAdapters().GetEnumerator();
                // Reset on a freshly created enumerator moves it before the first element, which
                // is already where GetEnumerator leaves it.
                queueEnumerator.Reset();

                while (queueEnumerator.MoveNext())
                {
                    var tmpMo = (ManagementObject)queueEnumerator.Current;
                    // Per-adapter try: an adapter whose property read fails is skipped and the
                    // next one is tried.
                    try
                    {
                        string RetMacAddr = (string)GetPropertyValue(tmpMo, WQL_MAC_ADDRESS);
                        if (!string.IsNullOrWhiteSpace(RetMacAddr))
                        {
                            if (stripSeparator)
                                RetMacAddr = ReplaceMultipleStringsInString(RetMacAddr, replacements);
                            return RetMacAddr;
                        }
                    }
                    catch { }
                }
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Removes every occurrence of each string in toReplace, one pass per entry in array order,
        /// e.g. "A1:B2-C3" with { ":", "-" } becomes "A1B2C3". If a Replace call throws, the text
        /// cleaned so far is returned.
        /// </summary>
        private string ReplaceMultipleStringsInString(string StringToClean, string[] toReplace)
        {
            string Replacement = default;

            try
            {
                foreach (string Replacement_loopVariable in toReplace)
                {
                    Replacement = Replacement_loopVariable;
                    StringToClean = StringToClean.Replace(Replacement, "");
                }
            }
            catch { }

            return StringToClean;
        }

        /// <summary>
        /// Gets the MAC addresses of all connected network adapters
        /// </summary>
        public string GetMACAddresses()
        {
            // The overload repeats this OS check, so this early return only saves the call.
            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            return GetMACAddresses(false);
        }

        /// <summary>
        /// Gets the MAC addresses of all connected network adapters
        /// </summary>
        public string GetMACAddresses(bool stripSeparator)
        {
            // Joins the non-blank MAC of every adapter in queue order with ';'. Stripping, when
            // requested, is applied to each address before it is appended, so the ';' separators
            // survive. Two adapters give, for example, "A1:B2;C3:D4", or "A1B2;C3D4" with
            // stripSeparator.
            string[] replacements = new string[] { ":", "-" };
            String strRetVal = string.Empty;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                var enResult = QueueEnumerateNetworkAdapters().GetEnumerator();
                enResult.Reset();

                while (enResult.MoveNext())
                {
                    var tmpMo = (ManagementObject)enResult.Current;
                    try
                    {
                        string RetMacAddr = (string)GetPropertyValue(tmpMo, WQL_MAC_ADDRESS);
                        if (!String.IsNullOrWhiteSpace(RetMacAddr))
                        {
                            if (!string.IsNullOrWhiteSpace(strRetVal))
                                strRetVal += ";";
                            if (stripSeparator)
                                RetMacAddr = ReplaceMultipleStringsInString(RetMacAddr, replacements);
                            strRetVal += RetMacAddr;
                        }
                    }
                    catch { }
                }
            }
            catch { }

            return strRetVal;
        }

        /// <summary>
        /// Gets the serial number of the first BIOS in the system.
        /// </summary>
        public string GetBiosUuid()
        {
            // Reads SerialNumber from Win32_BIOS and returns the first non-blank value upper-cased
            // with inner spaces kept, unlike GetBIOSSerialNumberEx, which removes them. When every
            // row is blank, the last value read is returned.
            String result = string.Empty;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_SELECT_BIOS))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject mo in moc.Cast<ManagementObject>())
                        {
                            //Break after first loop as we need only the first SN
                            result = (string)GetPropertyValue(mo, WQL_SERIAL_NUMBER);
                            if (!string.IsNullOrWhiteSpace(result))
                                break;
                        }
                    }
                }
            }
            catch { }

            return result.ToUpper();
        }

        /// <summary>
        /// Gets the Motherboard SN of the first Motherboard in the system.
        /// </summary>
        public string GetMotherBoardSerialNumber()
        {
            // The error message is discarded; callers that need it use
            // GetMotherBoardSerialNumberEx.
            string errorMessage = string.Empty;
            return GetMotherBoardSerialNumberEx(out errorMessage);
        }

        /// <summary>
        /// Gets the Motherboard SN of the first Motherboard in the system.
        /// </summary>
        public string GetMotherBoardSerialNumberEx(out string errorMessage)
        {
            // Reads SerialNumber from Win32_Baseboard and returns the first non-blank value with
            // all spaces removed and upper-cased, e.g. " ab 12 " becomes "AB12". An unsupported OS
            // and WMI failures are reported through errorMessage rather than thrown.
            String sReturn = @"";
            errorMessage = string.Empty;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
            {
                errorMessage = $"{nameof(GetMotherBoardSerialNumber)}: Unsupported operating system.";
                return string.Empty;
            }

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    WQL_SELECT_BASEBOARD))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject mo in moc.Cast<ManagementObject>())
                        {
                            //Break after first loop as we need only the first SN
                            sReturn = (string)GetPropertyValue(mo, WQL_SERIAL_NUMBER);
                            if (!string.IsNullOrWhiteSpace(sReturn))
                            {
                                sReturn = sReturn.Replace(" ", string.Empty).ToUpper();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // The exception text goes to errorMessage, and sReturn is returned as it stood
                // when the query failed.
                errorMessage = Ex.ToLogString();
            }

            // If no row had a non-blank serial, the last value read, empty or whitespace, is
            // returned unchanged.
            return sReturn;
        }

        /// <summary>
        /// Gets the Computer Enclosure SN of the first Computer Case or Enclusure in the system.
        /// </summary>
        public string GetSystemEnclosureSerialNumber()
        {
            string errorMessage = string.Empty;
            // The error message is discarded; GetSystemEnclosureSerialNumberEx exposes it.
            return GetSystemEnclosureSerialNumberEx(out errorMessage);
        }

        /// <summary>
        /// Gets the Computer Enclosure SN of the first Computer Case or Enclusure in the system.
        /// </summary>
        public string GetSystemEnclosureSerialNumberEx(out string errorMessage)
        {
            // Same steps as GetMotherBoardSerialNumberEx but reading SerialNumber from
            // Win32_SystemEnclosure; spaces are stripped only from the non-blank value that ends
            // the loop.
            String sReturn = @"";
            errorMessage = string.Empty;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
            {
                errorMessage = $"{nameof(GetSystemEnclosureSerialNumberEx)}: operating system " +
                    "not sipported. ";
                return string.Empty;
            }

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    "Select * FROM " + "Win32_SystemEnclosure"))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject mo in moc.Cast<ManagementObject>())
                        {
                            //Break after first loop as we need only the first SN
                            sReturn = (string)GetPropertyValue(mo, WQL_SERIAL_NUMBER);
                            if (!string.IsNullOrWhiteSpace(sReturn))
                            {
                                sReturn = sReturn.Replace(" ", string.Empty).ToUpper();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                errorMessage = Ex.ToLogString();
            }

            return sReturn;
        }

        /// <summary>
        /// Gets the BIOS SN of the first BIOS in the system.
        /// </summary>
        public string GetBIOSSerialNumber()
        {
            string errorMessage = string.Empty;
            // The error message is discarded; GetBIOSSerialNumberEx exposes it.
            return GetBIOSSerialNumberEx(out errorMessage);
        }

        /// <summary>
        /// Gets the BIOS SN of the first BIOS in the system.
        /// </summary>
        public string GetBIOSSerialNumberEx(out string errorMessage)
        {
            // Reads the same Win32_BIOS SerialNumber as GetBiosUuid but removes spaces, so "AB 12"
            // is "AB 12" there and "AB12" here; errors go to errorMessage.
            String sReturn = @"";
            errorMessage = string.Empty;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
            {
                errorMessage = $"{nameof(GetBIOSSerialNumberEx)}: operating system not supported. ";
                return string.Empty;
            }

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    WQL_SELECT_BIOS))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject mo in moc.Cast<ManagementObject>())
                        {
                            //Break after first loop as we need only the first SN
                            sReturn = (string)GetPropertyValue(mo, WQL_SERIAL_NUMBER);
                            if (!string.IsNullOrWhiteSpace(sReturn))
                            {
                                sReturn = sReturn.Replace(" ", string.Empty).ToUpper();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                errorMessage = Ex.ToLogString();
            }

            return sReturn;
        }

        /// <summary>
        /// Gets the Computer System SN of the first Computer System Product.
        /// </summary>
        public string GetComputerSystemSerialNumber()
        {
            string errorMessage = string.Empty;
            // The error message is discarded; GetComputerSystemSerialNumberEx exposes it.
            return GetComputerSystemSerialNumberEx(out errorMessage);
        }

        /// <summary>
        /// Gets the Computer System SN of the first Computer System Product.
        /// </summary>
        public string GetComputerSystemSerialNumberEx(out string errorMessage)
        {
            // Reads IdentifyingNumber from Win32_ComputerSystemProduct, returning the first
            // non-blank value with spaces removed and upper-cased; errors are reported through
            // errorMessage.
            String sReturn = @"";
            errorMessage = string.Empty;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
            {
                errorMessage = $"{nameof(GetComputerSystemSerialNumberEx)}: " +
                    $"operating system not supported. ";
                return string.Empty;
            }

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    "Select * FROM Win32_ComputerSystemProduct"))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject mo in moc.Cast<ManagementObject>())
                        {
                            //Break after first loop as we need only the first SN
                            sReturn = (string)GetPropertyValue(mo, "IdentifyingNumber");
                            if (!string.IsNullOrWhiteSpace(sReturn))
                            {
                                sReturn = sReturn.Replace(" ", string.Empty).ToUpper();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                errorMessage = Ex.ToLogString();
            }

            return sReturn;
        }

        /// <summary>
        /// Gets the domain of a computer currently joined to domain
        /// </summary>
        public string GetActiveDirectoryComputerDomain(out string errorMessage)
        {
            // Domain.GetComputerDomain throws when the machine is not joined to a domain or the
            // domain cannot be reached; the exception text then lands in errorMessage and the
            // result stays empty.
            errorMessage = string.Empty;
            var dom = string.Empty;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                // retrieve the Domain object
                Domain myDomain = Domain.GetComputerDomain();
                if (myDomain != null)
                {
                    dom = myDomain.Name;
                }
            }
            catch (Exception Ex)
            {
                errorMessage = Ex.ToLogString();
            }

            return dom;
        }

        /// <summary>
        /// Gets the domain of the user under which the currently running application resides
        /// </summary>
        public string GetActiveDirectoryAppDomain(out string errorMessage)
        {
            // Domain.GetCurrentDomain resolves the domain of the current user's credentials; any
            // failure is reported in errorMessage and an empty string is returned.
            errorMessage = string.Empty;

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try
            {
                Domain domain = Domain.GetCurrentDomain();
                if (domain != null)
                    return domain.Name;
            }
            catch (Exception Ex)
            {
                errorMessage = Ex.ToLogString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the Machine Name of the computer
        /// </summary>
        public string GetMachineName()
        {
            // This value is also the container identifier and the last-resort identifier in the
            // GetUniqueSystemIdentifier methods.
            return Environment.MachineName;
        }


        /// <summary>
        /// Specifies if the operating system is a 64-bit operating system
        /// </summary>
        private static bool IsOs64Bit()
        {
            // GetOperatingSystem uses this to choose how its registry fallback reads the product
            // name.
            return Environment.Is64BitOperatingSystem;
        }


        /// <summary>
        /// Gets the operating system and version
        /// https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-operatingsystem?redirectedfrom=MSDN
        /// </summary>
        [SupportedOSPlatform("windows")]
        public string GetOperatingSystem()
        {
            // Returns the Caption of the first Win32_OperatingSystem row with a non-blank Caption;
            // if WMI yields nothing, it reads productName under
            // HKEY_LOCAL_MACHINE\Software\Microsoft\Windows NT\CurrentVersion instead.
            string OSName = "";
            // Bitness is read before the OS check because the registry fallback chooses its reader
            // by it.
            var is64Bit = IsOs64Bit();

            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return string.Empty;

            try

            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2,
                    WQL_SELECT_OPERATING_SYSTEM))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject mo in moc.Cast<ManagementObject>())
                        {
                            OSName = ((string)GetPropertyValue(mo, "Caption"));

                            if (!IsNullOrWhiteSpace(OSName))
                                break;
                        }
                    }
                }
            }
            catch { }

            //Fall back to the registry
            if (IsNullOrWhiteSpace(OSName))
            {
                try
                {
                    if (is64Bit)
                    {
                        // On a 64-bit OS the value comes through GetRegistryValue with
                        // RegHive.HKEY_LOCAL_MACHINE; if that returns blank, the branch below is
                        // skipped by its own bitness test and OSName stays blank.
                        OSName = GetRegistryValue(RegHive.HKEY_LOCAL_MACHINE,
  @"Software\Microsoft\Windows NT\CurrentVersion", "productName");
                    }

                    if (IsNullOrWhiteSpace(OSName))
                    {
                        if (!is64Bit)
                        {
                            // On a 32-bit OS the key is opened directly; if the key is absent, key
                            // is null, GetValue throws and the catch leaves OSName blank. Registry
                            // value names are case-insensitive, so productName also finds
                            // ProductName.
                            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(
  @"Software\Microsoft\Windows NT\CurrentVersion"))
                                OSName = (String)key.GetValue("productName");
                        }
                    }
                }
                catch { }
            }

            return OSName;
        }

        /// <summary>
        /// Gets the Service Logon Info
        /// </summary>
        public string GetServiceLogonInfo(string serviceName)
        {
            // Returns null on an unsupported OS but an empty string when the service is absent or
            // the query fails, so callers must handle both.
            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return null;

            try
            {
                // Backslashes are escaped before apostrophes so the name can sit inside the
                // single-quoted WQL literal; a'b becomes a\'b. Escaping apostrophes first would
                // have the backslash pass double the backslash just added.
                string safeServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");

                using (ManagementObjectSearcher result = new ManagementObjectSearcher(new SelectQuery(
                    string.Format(@"select name, startname from Win32_Service where name = '{0}'",
                    safeServiceName))))
                {
                    foreach (ManagementObject service in result.Get())
                    {
                        // Only the first matching service is read; a null startname makes ToString
                        // throw, and the catch returns empty.
                        return service.GetPropertyValue("startname").ToString();
                    }
                }
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Gets the Serial Number of the USB Storage drive the calling assembly is located on.
        /// </summary>
        public string GetUSBSerialNumber()
        {
            // GetCallingAssembly names the assembly whose code called this method, so the drive
            // checked is the one holding the caller's binary, not this library's.
            var path = System.IO.Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            return GetUSBSerialNumber(path);
        }


        /// <summary>
        /// Gets the Serial Number of the string path USB Storage drive attached to the system.
        /// </summary>
        public string GetUSBSerialNumber(string path)
        {
            // Returns null on an unsupported OS and an empty string when no USB disk owns the
            // drive of path or any step fails.
            if (!Factory.Instance.OSSupported(EOperatingSystem.WindowsVista))
                return null;

            try
            {
                // GetPathRoot reduces a path such as E:\apps\x to E:\; only its first character,
                // the drive letter, is compared below.
                var currentDrive = Path.GetPathRoot(path);

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    "SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'"))
                {
                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        foreach (ManagementObject mo in moc.Cast<ManagementObject>())
                        {
                            // Win32_PhysicalMedia is keyed by the disk's DeviceID, so this object
                            // gives that disk's SerialNumber; it is built for each USB disk before
                            // the drive match is tested.
                            ManagementObject currentDevice = new ManagementObject("Win32_PhysicalMedia.Tag='" + mo.GetPropertyValue("DeviceID") + "'");
                            // Compares one character of each string ignoring case: the logical
                            // drive name found for this disk, e.g. "E:", against the path root,
                            // e.g. "e:\", which match.
                            if (string.Compare(FindAssociatedDriveByPhysical(mo), 0, currentDrive, 0, 1, true) == 0)
                            {
                                // A null SerialNumber makes ToString throw, and the catch turns
                                // that into an empty result.
                                return currentDevice.GetPropertyValue(WQL_SERIAL_NUMBER).ToString();
                            }
                        }
                    }
                }
            }
            catch { }

            return string.Empty;
        }


        /// <summary>
        /// Walks two WMI associations, from disk to partitions through
        /// Win32_DiskDriveToDiskPartition and from each partition to logical disks through
        /// Win32_LogicalDiskToPartition, and returns the Name of the first logical disk found. A
        /// disk with no mapped partition, or any failure, gives an empty string.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private string FindAssociatedDriveByPhysical(ManagementObject physicalDrive)
        {
            try
            {
                using (ManagementObjectSearcher res1 = new ManagementObjectSearcher(
                    "Associators of {Win32_DiskDrive.DeviceID='" + physicalDrive.Properties["DeviceID"].Value.ToString() +
                    "'}where AssocClass=Win32_DiskDriveToDiskPartition"))
                {
                    // InfiniteTimeout lets the association query wait as long as WMI takes instead
                    // of timing out.
                    res1.Options.Timeout = ManagementOptions.InfiniteTimeout;
                    using (ManagementObjectCollection gg = res1.Get())
                    {
                        foreach (ManagementBaseObject partition in gg)
                        {
                            // Writes each partition's DeviceID and BootPartition to standard
                            // output as it is visited.
                            Console.WriteLine(
                                "DeviceID: {0}  BootPartition: {1}",
                                partition.Properties["DeviceID"].Value.ToString(),
                                partition.Properties["BootPartition"].Value.ToString());

                            using (ManagementObjectSearcher res2 = new ManagementObjectSearcher(
                                "Associators of {Win32_DiskPartition.DeviceID='" + partition.Properties["DeviceID"].Value.ToString()
                                + "'} where AssocClass=Win32_LogicalDiskToPartition"))
                            {
                                res2.Options.Timeout = ManagementOptions.InfiniteTimeout;
                                using (ManagementObjectCollection gg2 = res2.Get())
                                {
                                    foreach (ManagementBaseObject b in gg2)
                                    {
                                        // Returning from inside both loops means only the first
                                        // logical disk of the first partition that has one is
                                        // used.
                                        return b.Properties[WQL_NAME].Value.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            { }

            return string.Empty;
        }

        /// <summary>
        /// Enumerates the connected network adapters
        /// </summary>
        [SupportedOSPlatform("windows")]
        private Queue QueueEnumerateNetworkAdapters()
        {
            // Copies every matching adapter object into a non-generic Queue for the MAC readers to
            // walk; a failure partway through returns the adapters already queued, and no adapters
            // gives an empty queue rather than null.
            var que = new Queue();

            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    new SelectQuery(WQL_SELECT_NETWORK_ADAPTER)))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        que.Enqueue(mo);
                    }
                }
            }
            catch { }

            return que;
        }

        /// <summary>
        /// Gets a boolean representation of a property given its name
        /// </summary>
        [SupportedOSPlatform("windows")]
        private bool GetBoolPropertyValue(ManagementObject mObject, string propertyName)
        {
            // Unboxes the property to bool; a null object, a missing property or a value of
            // another type all end up false.
            bool ret = false;

            try
            {
                if (mObject != null)
                {
                    object obj = mObject.GetPropertyValue(propertyName);
                    if (obj != null)
                    {
                        ret = (bool)obj;
                    }
                }

            }
            catch { }

            return ret;
        }


        /// <summary>
        /// Gets an unsigned integer representation of a property given its name
        /// </summary>
        [SupportedOSPlatform("windows")]
        private uint GetUIntPropertyValue(ManagementObject mObject, string propertyName)
        {
            // Unboxing requires the boxed value to be exactly uint, so a property stored as
            // another integer type throws and yields 0, as do null objects and missing properties.
            uint ret = 0;

            try
            {
                if (mObject != null)
                {
                    object obj = mObject.GetPropertyValue(propertyName);
                    if (obj != null)
                    {
                        ret = (uint)obj;
                    }
                }
            }
            catch { }

            return ret;
        }


        /// <summary>
        /// Gets a string representation of a property given its name
        /// </summary>
        [SupportedOSPlatform("windows")]
        private string GetPropertyValue(ManagementObject mObject, string propertyName)
        {
            // Returns a non-null string in every case: null objects, missing properties and
            // non-string values, whose cast throws, all become empty, so callers can call ToLower,
            // ToUpper or Replace on the result without checks.
            object obj = null;
            var retVal = string.Empty;

            try
            {
                if (mObject != null)
                {
                    obj = mObject.GetPropertyValue(propertyName);
                    if (obj != null)
                    {
                        retVal = (string)obj;
                    }
                }
            }
            catch
            {
                retVal = string.Empty;
            }

            if (retVal == null)
            {
                retVal = string.Empty;
            }

            return retVal;
        }

        #endregion

        #region License Client Analytics Querying Functions

        /// <summary>
        /// Checks to see if the 'identifier' is within the blacklisted list of
        /// Identifiers
        /// </summary>
        public bool IsValidIdentifier1(string identifier)
        {
            // Rejects null or empty input, anything of two characters or fewer, and anything hit
            // by the StartsWith1, Contains1 or ExactMatch1 lists, then requires
            // IsValidExceptionIdentifier to pass. Example: "AB" fails on length, and "ABC12345678"
            // fails because it contains "12345678".
            try
            {
                //Empty identifiers are invalid
                if (string.IsNullOrEmpty(identifier))
                    return false;

                // ToLower followed by ToUpper leaves upper-cased text; the list checks and the
                // suffix check below see this copy, while the caller's string is unchanged.
                identifier = identifier.ToLower().ToUpper();

                //Identifiers that are too short are invalid
                if (identifier.Length <= 2)
                    return false;

                foreach (string w in invalidUniqueSystemIdentifiersStartsWith1)
                {
                    if (identifier.StartsWith(w) == true)
                        return false;
                }

                foreach (string w in invalidUniqueSystemIdentifiersContains1)
                {
                    if (identifier.Contains(w) == true)
                        return false;
                }

                foreach (string w in invalidUniqueSystemIdentifiersExactMatch1)
                {
                    // string.Compare with ignoreCase true returns 0 on a whole, case-insensitive
                    // match.
                    if (string.Compare(w, identifier, true) == 0)
                    {//0 is a match
                        return false;
                    }
                }
            }
            catch { }

            //Check validity of exceptions
            if (IsValidExceptionIdentifier(identifier) == false)
                return false;

            // Reached only when no check rejected the identifier; an exception inside the list
            // checks is swallowed and falls through to the suffix test rather than rejecting.
            return true;
        }


        /// <summary>
        /// Applies every IsValidIdentifier1 rule first, then the second-tier lists against the
        /// identifier as passed in. Example: "n/a-1" passes the first tier on length and lists,
        /// then is rejected here because it starts with "n/a".
        /// </summary>
        public bool IsValidIdentifier2(string identifier)
        {
            try
            {
                if (IsValidIdentifier1(identifier) == false)
                    return false;

                foreach (string w in invalidUniqueSystemIdentifiersStartsWith2)
                {
                    if (identifier.StartsWith(w) == true)
                        return false;
                }

                foreach (string w in invalidUniqueSystemIdentifiersContains2)
                {
                    if (identifier.Contains(w) == true)
                        return false;
                }

                foreach (string w in invalidUniqueSystemIdentifiersExactMatch2)
                {
                    if (string.Compare(w, identifier, true) == 0)
                    {//0 is a match
                        return false;
                    }
                }
            }
            catch { }

            // As in IsValidIdentifier1, an exception inside these checks is swallowed and the
            // identifier counts as valid.
            return true;
        }

        /// <summary>
        /// Rejects an identifier that ends with any configured exception suffix; with no list
        /// configured, or on an exception, it accepts.
        /// </summary>
        bool IsValidExceptionIdentifier(string identifier)
        {
            try
            {
                if (exceptionsUniqueSystemIdentifiers != null)
                {
                    foreach (string w in exceptionsUniqueSystemIdentifiers)
                    {
                        if (identifier.EndsWith(w) == true)
                            return false;
                    }
                }
            }
            catch { }

            return true;
        }

        /// <summary>
        /// Setting a non-blank value replaces the suffix list with its comma-split parts, each
        /// lower-cased but not trimmed, e.g. "abc, XY" gives "abc" and " xy".
        /// </summary>
        public string UniqueSystemIdentifierExceptions
        {
            get { return exceptionsUniqueSystemIdentifiersCsv; }
            set
            {
                exceptionsUniqueSystemIdentifiersCsv = value;

                if (!string.IsNullOrWhiteSpace(value))
                {
                    var csv = value.Split(',');
                    exceptionsUniqueSystemIdentifiers = new List<string> { };
                    foreach (string w in csv)
                    {
                        exceptionsUniqueSystemIdentifiers.Add(w.ToLower());
                    }
                }
            }
        }

        #endregion

        #region Unique System Identification

        /// <summary>
        /// Gets a unique identifier of the system from the strongest available hardware identifier
        /// </summary>
        public string GetUniqueSystemIdentifier1()
        {
            // Tries sources from strongest to weakest and returns the first that passes
            // IsValidIdentifier1: the machine name inside a container, the GetBiosUuid value on a
            // VM, then the baseboard, enclosure, BIOS and computer-system serials, the first
            // volume serial, the first MAC, and finally the machine name without validation.
            string _extractedUID = String.Empty;

            // The container check comes first, and its machine name is accepted if it is merely
            // non-blank, bypassing the identifier filters.
            if (RunningInDockerContainer())
            {
                _extractedUID = GetMachineName();

                if (!string.IsNullOrWhiteSpace(_extractedUID))
                    return _extractedUID;
            }

            // The VM branch takes GetBiosUuid, whose value keeps inner spaces, while the serial
            // readers below remove them.
            if (RunningOnVM())
            {
                _extractedUID = GetBiosUuid();

                if (IsValidIdentifier1(_extractedUID))
                    return _extractedUID;
            }

            // The wrapper readers discard their error messages; a rejected or empty value just
            // moves the chain to the next source.
            _extractedUID = GetMotherBoardSerialNumber();

            if (IsValidIdentifier1(_extractedUID))
                return _extractedUID;

            _extractedUID = GetSystemEnclosureSerialNumber();

            if (IsValidIdentifier1(_extractedUID))
                return _extractedUID;

            _extractedUID = GetBIOSSerialNumber();

            if (IsValidIdentifier1(_extractedUID))
                return _extractedUID;

            _extractedUID = GetComputerSystemSerialNumber();

            if (IsValidIdentifier1(_extractedUID))
                return _extractedUID;

            _extractedUID = GetFirstVolumeSerialNumber();

            if (IsValidIdentifier1(_extractedUID))
                return _extractedUID.ToUpper();

            // The MAC keeps its separators here because the no-argument overload does not strip
            // them.
            _extractedUID = GetFirstMACAddress();

            if (IsValidIdentifier1(_extractedUID))
                return _extractedUID.ToUpper();


            //Use hostname as last resort
            _extractedUID = GetMachineName();

            // The last resort is upper-cased but not validated, so whatever the machine name is
            // becomes the identifier.
            return _extractedUID.ToUpper();
        }
        #endregion

        #region Unique System Identification

        /// <summary>
        /// Combines the hardware identifiers selected by the license binding into one identifier
        /// </summary>
        public string GetUniqueCombinedSystemIdentifier(int licenseBinding)
        {
            // Joins every source whose flag bit is set in licenseBinding and whose value passes
            // validation, each followed by "::", in the fixed order Com7 down to Com0. Example:
            // with Com6 and Com2 set and values "MB1" and "9F3A", the result is "MB1::9F3A::",
            // trailing separator included; no accepted source gives an empty string.
            var driveAppend = "::";

            var combinedId = string.Empty;

            // Casting to int and masking tests a single flag; the order of these blocks, not the
            // bit values, fixes the order of the parts in the result.
            if (((int)licenseBinding & (int)ECombinedLicenseBinding.Com7) != 0)
            {
                string extractedUID = GetBiosUuid();

                if (IsValidIdentifier2(extractedUID))
                {
                    combinedId += extractedUID;
                    combinedId += driveAppend;
                }
            }

            if (((int)licenseBinding & (int)ECombinedLicenseBinding.Com6) != 0)
            {
                string extractedUID = GetMotherBoardSerialNumber();

                // The motherboard serial is checked with IsValidIdentifier1 only, so the
                // second-tier lists do not apply to it; every other part here uses
                // IsValidIdentifier2.
                if (IsValidIdentifier1(extractedUID))
                {
                    combinedId += extractedUID;
                    combinedId += driveAppend;
                }
            }

            if (((int)licenseBinding & (int)ECombinedLicenseBinding.Com5) != 0)
            {
                string extractedUID = GetSystemEnclosureSerialNumber();

                if (IsValidIdentifier2(extractedUID))
                {
                    combinedId += extractedUID;
                    combinedId += driveAppend;
                }
            }

            if (((int)licenseBinding & (int)ECombinedLicenseBinding.Com4) != 0)
            {
                string extractedUID = GetBIOSSerialNumber();

                if (IsValidIdentifier2(extractedUID))
                {
                    combinedId += extractedUID;
                    combinedId += driveAppend;
                }
            }

            if (((int)licenseBinding & (int)ECombinedLicenseBinding.Com3) != 0)
            {
                string extractedUID = GetComputerSystemSerialNumber();

                if (IsValidIdentifier2(extractedUID))
                {
                    combinedId += extractedUID;
                    combinedId += driveAppend;
                }
            }

            if (((int)licenseBinding & (int)ECombinedLicenseBinding.Com2) != 0)
            {
                string extractedUID = GetFirstVolumeSerialNumber();

                if (IsValidIdentifier2(extractedUID))
                {
                    combinedId += extractedUID;
                    combinedId += driveAppend;
                }
            }

            if (((int)licenseBinding & (int)ECombinedLicenseBinding.Com1) != 0)
            {
                string extractedUID = GetFirstMACAddress();

                if (IsValidIdentifier2(extractedUID))
                {
                    combinedId += extractedUID;
                    combinedId += driveAppend;
                }
            }

            if (((int)licenseBinding & (int)ECombinedLicenseBinding.Com0) != 0)
            {
                string extractedUID = GetMachineName();

                if (IsValidIdentifier2(extractedUID))
                {
                    combinedId += extractedUID;
                    combinedId += driveAppend;
                }
            }

            // Upper-casing the whole result also upper-cases the MAC and machine-name parts, which
            // their readers return as reported.
            return combinedId.ToUpper();
        }


        /// <summary>
        /// Uses strongest possible sequentialy decreasing order of hardware serial numbers
        /// to generate a unique ID
        /// </summary>
        public string GetUniqueSystemIdentifier2()
        {
            string decisionLog = default;

            // Discards the decision log and passes ECombinedLicenseBinding.All as the binding.
            return GetUniqueSystemIdentifierEx2(out decisionLog);
        }

        /// <summary>
        /// Uses strongest possible sequentialy decreasing order of hardware serial numbers
        /// to generate a unique ID
        /// </summary>
        public string GetUniqueSystemIdentifierEx2(out string decisionLog)
        {
            // Passes ECombinedLicenseBinding.All, so the flag tests in
            // GetUniqueSystemIdentifierEx3 see whatever bits that value sets.
            return GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding.All, out decisionLog);
        }

        /// <summary>
        /// Runs the same fallback chain as GetUniqueSystemIdentifier1, but each step is gated by
        /// its flag in combinedLicenseBinding, values are checked with IsValidIdentifier2, and
        /// decisionLog records why each tried source was used or rejected. If nothing is accepted,
        /// the last value tried is returned upper-cased even though it was rejected, or an empty
        /// string when no flag applied.
        /// </summary>
        public string GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding combinedLicenseBinding, out string decisionLog)
        {
            string _extractedUID = String.Empty;

            //Decision trail of the identifiers tried
            decisionLog = string.Empty;
            StringBuilder sb = new StringBuilder();
            // try/finally guarantees decisionLog is filled from sb on every early return as well
            // as on the fall-through.
            try
            {
                // The container source returns the machine name as it is, without
                // IsValidIdentifier2 or upper-casing, unlike every later source.
                if (((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.DockerContainerId) != 0)
                {
                    if (RunningInDockerContainer())
                    {
                        _extractedUID = GetMachineName();

                        if (!string.IsNullOrWhiteSpace(_extractedUID))
                        {
                            // Each step appends one sentence, so on a physical machine whose
                            // baseboard serial is blank but whose enclosure serial passes, the log
                            // reads "Not running in VM", then "Motherboard SN rejected", then
                            // "Extracted System Enclosure SN".
                            sb.AppendFormat("GetUniqueSystemIdentifier2: Using DockerContainer SN: {0}. ", _extractedUID);
                            return _extractedUID;
                        }
                    }
                    else
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Not running in DockerContainer. ");
                }

                if (((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.Com7) != 0)
                {
                    // RunningOnVM gates this step; on a physical machine only the "Not running in
                    // VM" line is logged and the chain continues.
                    if (RunningOnVM())
                    {
                        _extractedUID = GetBiosUuid();

                        if (IsValidIdentifier2(_extractedUID))
                        {
                            sb.AppendFormat("GetUniqueSystemIdentifier2: Detected VM - Extracted BiosUUID: {0}. ", _extractedUID);
                            return _extractedUID;
                        }
                        else
                            sb.AppendFormat("GetUniqueSystemIdentifier2: VM BIOS UUID rejected: {0}. ", _extractedUID);
                    }
                    else
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Not running in VM. ");
                }

                if (((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.Com6) != 0)
                {
                    //This does not always return a valid value even though it is a valid physical machine
                    string errorMessage;
                    // The Ex reader is used so that the WMI error text can be written into the log
                    // when the value is rejected.
                    _extractedUID = GetMotherBoardSerialNumberEx(out errorMessage);

                    if (IsValidIdentifier2(_extractedUID))
                    {
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Extracted Motherboard SN: {0}.", _extractedUID);
                        return _extractedUID;
                    }
                    else
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Motherboard SN rejected: {0}. Error: {1}", _extractedUID, errorMessage);
                }

                if (((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.Com5) != 0)
                {
                    string errorMessage;
                    _extractedUID = GetSystemEnclosureSerialNumberEx(out errorMessage);

                    if (IsValidIdentifier2(_extractedUID))
                    {
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Extracted System Enclosure SN: {0}. ", _extractedUID);
                        return _extractedUID;
                    }
                    else
                        sb.AppendFormat("GetUniqueSystemIdentifier2: System Enclosure SN rejected: {0}. Error: {1}", _extractedUID, errorMessage);
                }

                if (((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.Com4) != 0)
                {
                    string errorMessage;
                    _extractedUID = GetBIOSSerialNumberEx(out errorMessage);

                    if (IsValidIdentifier2(_extractedUID))
                    {
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Extracted BIOS SN: {0}. ", _extractedUID);
                        return _extractedUID;
                    }
                    else
                        sb.AppendFormat("GetUniqueSystemIdentifier2: BIOD SN rejected: {0}. Error: {1}", _extractedUID, errorMessage);
                }

                if (((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.Com3) != 0)
                {
                    string errorMessage;
                    _extractedUID = GetComputerSystemSerialNumberEx(out errorMessage);

                    if (IsValidIdentifier2(_extractedUID))
                    {
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer System SN: {0}. ", _extractedUID);
                        return _extractedUID;
                    }
                    else
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Computer System SN rejected: {0}. Error: {1} ", _extractedUID, errorMessage);
                }

                if (((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.Com2) != 0)
                {
                    _extractedUID = GetFirstVolumeSerialNumber();

                    if (IsValidIdentifier2(_extractedUID))
                    {
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Volume SN: {0}. ", _extractedUID);
                        // Volume, MAC and machine-name results are upper-cased on return; the
                        // serial sources above are already upper-cased by their readers.
                        return _extractedUID.ToUpper();
                    }
                    else
                        sb.AppendFormat("GetUniqueSystemIdentifier2: First Volume SN rejected: {0}. ", _extractedUID);
                }

                if (((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.Com1) != 0)
                {
                    _extractedUID = GetFirstMACAddress();

                    if (IsValidIdentifier2(_extractedUID))
                    {
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Mac Address: {0}. ", _extractedUID);
                        return _extractedUID.ToUpper();
                    }
                    else
                        sb.AppendFormat("GetUniqueSystemIdentifier2: First MAC address rejected: {0}. ", _extractedUID);
                }

                if (((int)combinedLicenseBinding & (int)ECombinedLicenseBinding.Com0) != 0)
                {
                    //Use hostname as last resort
                    _extractedUID = GetMachineName();


                    if (IsValidIdentifier2(_extractedUID))
                    {
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer Name: {0}. ", _extractedUID);
                        return _extractedUID.ToUpper();
                    }
                    else
                        sb.AppendFormat("GetUniqueSystemIdentifier2: Computer Name rejected: {0}. ", _extractedUID);
                }
            }
            finally
            {
                decisionLog = sb.ToString();
            }

            // Reached only when no source was accepted; _extractedUID then holds the last rejected
            // value, or is empty if no flag was set.
            return _extractedUID.ToUpper();
        }

        public bool IsRunningAsUwp()
        {
            // Returns false unconditionally.
            return false;
        }

        /// <summary>
        /// Folds the version into one number as major + minor / 10 and compares it with 6.1:
        /// version 6.1 gives 6.1 (true), 6.2 gives 6.2 (false) and 10.0 gives 10.0 (false).
        /// </summary>
        private bool IsWindows7OrEarlier
        {
            get
            {
                var majorVersion = Environment.OSVersion.Version.Major;
                var minorVersion = Environment.OSVersion.Version.Minor;

                return majorVersion + minorVersion / 10d <= 6.1;
            }
        }

        #endregion

        #region Invalid Identifiers

        /// <summary>
        /// Appends a non-blank value to this instance's StartsWith1 prefix list without
        /// de-duplication; afterwards, any identifier whose upper-cased form starts with it fails
        /// IsValidIdentifier1 and so also IsValidIdentifier2.
        /// </summary>
        public void AddInvalidUniqueSystemIdentifiers(string identifier)
        {
            if (string.IsNullOrWhiteSpace(identifier) == false)
            {
                try
                {
                    invalidUniqueSystemIdentifiersStartsWith1.Add(identifier);
                }
                catch { }
            }
        }
        #endregion

        #region Docker Container Helper Methods

        /// <summary>
        /// Returns true if the environment indicates that the application runs in a Docker container
        /// </summary>
        public bool RunningInDockerContainer()
        {
            // Reads the environment variable named below and parses it with
            // QlmString.ParseStandardBoolean; an unset or blank variable, or text the parser
            // throws on, means false.
            bool rc = false;
            string rv = Environment.GetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER");

            if (!string.IsNullOrWhiteSpace(rv))
            {
                try
                {
                    rc = QlmString.ParseStandardBoolean(rv);
                }
                catch { }
            }

            return rc;
        }

        /// <summary>
        /// subnetMask is in prefix form, an address followed by '/' and a bit count; the address
        /// matches when its first bits bits equal the prefix's. Whole bytes are compared first,
        /// then the partial byte under a mask. A parse error, a missing '/', mixed address families
        /// or a bit count beyond the address length all end in the catch and return false.
        /// </summary>
        public bool IsInSubnet(string ipAddress, string subnetMask)
        {
            bool found = false;

            try
            {
                IPAddress ip = IPAddress.Parse(ipAddress);
                IPAddress sn = IPAddress.Parse(subnetMask.Split('/')[0]);
                int bits = int.Parse(subnetMask.Split('/')[1]);

                byte[] ipBytes = ip.GetAddressBytes();
                byte[] snBytes = sn.GetAddressBytes();

                // An IPv4 address against an IPv6 prefix differs in byte count; the thrown
                // exception is caught, so the method returns false.
                if (ipBytes.Length != snBytes.Length)
                    throw new ArgumentException("Length of IP address and subnet mask do not match.");

                // Example: bits 20 gives q = 2 whole bytes and r = 4 leftover bits, so bytes 0 and
                // 1 must match exactly.
                int q = bits / 8;
                int r = bits % 8;

                for (int i = 0; i < q; i++)
                {
                    if (ipBytes[i] != snBytes[i])
                        return false;
                }

                if (r > 0)
                {
                    // Subtraction binds tighter than shift, so this is 0xff << (8 - r); for r = 4
                    // that is 0xFF0, and ANDing with a byte keeps 0xF0, the top four bits. Third
                    // bytes 0x37 and 0x3A both mask to 0x30 and match.
                    int mask = 0xff << 8 - r;
                    if ((ipBytes[q] & mask) != (snBytes[q] & mask))
                        return false;
                }

                found = true;
            }
            catch { }

            return found;
        }

        /// <summary>
        /// Returns the text of this assembly's manifest resource whose name is variable; a missing
        /// resource, where the null stream makes StreamReader throw, or any read error yields an
        /// empty string.
        /// </summary>
        private string GetEnvironmentVariable(string variable)
        {
            try
            {
                using (Stream textStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(variable))
                {
                    using (StreamReader textReader = new StreamReader(textStream))
                    {
                        return textReader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                //Ignore
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds "{serviceUrl}/{ipAddress}?access_key={apiKey}", hands that string to
        /// GetEnvironmentVariable and returns its text through json. When that text parses as JSON
        /// with "success" true, the country_code node's text is the result. A blank serviceUrl or
        /// ipAddress, a false or missing success flag, or any parse or cast error gives an empty
        /// string.
        /// </summary>
        public string GetGeographicLocation(string serviceUrl, string ipAddress, string apiKey, out string json)
        {
            json = string.Empty;

            if (! IsNullOrWhiteSpace(serviceUrl))
            {
                if (! IsNullOrWhiteSpace(ipAddress))
                {
                    try
                    {
                        Assembly.GetExecutingAssembly();

                        var uri = string.Format("{0}/{1}?access_key={2}", serviceUrl, ipAddress, apiKey);
                        json = GetEnvironmentVariable(uri);

                        if (!IsNullOrWhiteSpace(json))
                        {
                            JsonNode jobj = JsonNode.Parse(json);
                            if (jobj != null)
                            {
                                if ((bool)jobj["success"])
                                {
                                    // A missing country_code node is null, so ToString throws and
                                    // the catch returns an empty string.
                                    return jobj["country_code"].ToString();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //Ignore                
                    }
                }
            }

            return string.Empty;
        }

        #endregion
    }
}
