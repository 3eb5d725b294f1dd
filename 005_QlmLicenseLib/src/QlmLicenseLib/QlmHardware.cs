/*
 * Reads hardware and environment facts of a Windows machine, mostly through WMI queries built by
 * WMIHelper, and turns them into identifiers a license can be bound to. Most readers return an
 * empty string (two return null on other systems) when not on Windows or when a query fails,
 * rather than throwing. GetUniqueSystemIdentifier1, GetUniqueCombinedSystemIdentifier and
 * GetUniqueSystemIdentifierEx3 call those readers in a fixed order and pass each candidate through
 * IsValidIdentifier1 or IsValidIdentifier2. Those two test it against rejection lists built in the
 * constructor, extended by AddInvalidUniqueSystemIdentifiers and the
 * UniqueSystemIdentifierExceptions property, so these should be set before identifiers are
 * requested. Virtual-machine and remote-session checks, a subnet test and an HTTP geolocation
 * lookup round out the class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.Win32;
using Qlm.Utils;
using QlmCommon;
using Bratelor.AdvancedErrorHandling;

namespace QlmLicenseLib;

/// <summary>
/// Exposed to COM under the ProgID and GUID in its attributes, so COM clients can create it as well
/// as .NET code. An instance holds only the identifier filter lists; every hardware reader queries
/// the system afresh on each call and nothing is cached.
/// </summary>
[Serializable]
[ProgId("Bratelor.QlmHardware")]
[Guid("81E3115F-9F8C-47C8-9AB6-2DA6F317CF01")]
[ComVisible(true)]
public class QlmHardware : IQlmHardware
{
    /// <summary>
    /// WMI namespace, query and property-name strings shared by the readers below; the property
    /// constants are passed as the lookup key to WMIHelper.GetValue, so they must match the WMI
    /// property names.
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
    /// <summary>
    /// Adapter query used by getAdapterCollection; its NetConnectionStatus filter decides which
    /// adapters the MAC address methods ever see.
    /// </summary>
    private const string WQL_SELECT_NETWORK_ADAPTER = "select * from Win32_NetworkAdapter where NetConnectionStatus <> null";
    /// <summary>
    /// IsValidIdentifier1 rejects an identifier that, after lowercasing and trimming, starts with
    /// any of these prefixes; AddInvalidUniqueSystemIdentifiers appends to this list as well.
    /// </summary>
    private List<string> invalidUniqueSystemIdentifiersStartsWith1; //First test
    /// <summary>
    /// Substrings that reject an identifier anywhere in its text during the first test.
    /// </summary>
    private List<string> invalidUniqueSystemIdentifiersContains1; //First test
    /// <summary>
    /// Exact values rejected, case ignored, in the first test; the constructor leaves it empty, so
    /// that loop lets every identifier through.
    /// </summary>
    private List<string> invalidUniqueSystemIdentifiersExactMatch1; //First test

    /// <summary>
    /// The second-test lists are applied by IsValidIdentifier2 only after the first test has
    /// already passed.
    /// </summary>
    private List<string> invalidUniqueSystemIdentifiersStartsWith2; //Second test
    private List<string> invalidUniqueSystemIdentifiersContains2; //Second test
    private List<string> invalidUniqueSystemIdentifiersExactMatch2; //Second test

    /// <summary>
    /// Lowercased entries parsed from UniqueSystemIdentifierExceptions; null until the setter gets
    /// a non-empty value, and while null IsNotListedAsException lets every identifier pass.
    /// </summary>
    private List<string>? exceptionsUniqueSystemIdentifiers;
    /// <summary>
    /// Raw comma-separated text last given to the setter, returned unchanged by the getter.
    /// </summary>
    private string exceptionsUniqueSystemIdentifiersCsv;

    /// <summary>
    /// Initializes a new instance of the <see cref="QlmLicenseLib.QlmHardware"/> class.
    /// </summary>
    public QlmHardware()
    {
        //First test
        invalidUniqueSystemIdentifiersStartsWith1 = new List<string>();
        // The prefixes are compared against the lowercased identifier, so a board reporting 'To Be
        // Filled By O.E.M.' becomes 'to be filled by o.e.m.' and is rejected by the 'to be filled'
        // prefix.
        invalidUniqueSystemIdentifiersStartsWith1.Add("base");
        invalidUniqueSystemIdentifiersStartsWith1.Add("none");
        invalidUniqueSystemIdentifiersStartsWith1.Add("not");
        invalidUniqueSystemIdentifiersStartsWith1.Add("invalid");
        invalidUniqueSystemIdentifiersStartsWith1.Add("to be filled");
        invalidUniqueSystemIdentifiersStartsWith1.Add("type2");
        invalidUniqueSystemIdentifiersStartsWith1.Add("default");
        invalidUniqueSystemIdentifiersStartsWith1.Add("tobefilled");

        invalidUniqueSystemIdentifiersContains1 = new List<string>();
        // Matched by substring against the lowercased, trimmed identifier, so for example
        // 'ab12345678cd' is rejected because it contains '12345678'.
        invalidUniqueSystemIdentifiersContains1.Add("12345678");
        invalidUniqueSystemIdentifiersContains1.Add("XXXXXXXX");
        invalidUniqueSystemIdentifiersContains1.Add("NULL");

        invalidUniqueSystemIdentifiersExactMatch1 = new List<string>();

        //Second test
        invalidUniqueSystemIdentifiersStartsWith2 = new List<string>();
        // Second-test values are compared with the identifier exactly as the caller passed it, not
        // with the lowercased copy the first test made; prefix and substring checks are
        // case-sensitive, while the exact matches below ignore case.
        invalidUniqueSystemIdentifiersStartsWith2.Add("n/a");
        invalidUniqueSystemIdentifiersStartsWith2.Add("oemchassisserialnumber");
        invalidUniqueSystemIdentifiersStartsWith2.Add("00000000");
        invalidUniqueSystemIdentifiersStartsWith2.Add("xxxxxxxx");

        invalidUniqueSystemIdentifiersContains2 = new List<string>();
        invalidUniqueSystemIdentifiersContains2.Add("xxxxxxxx");
        invalidUniqueSystemIdentifiersContains2.Add("null");
        invalidUniqueSystemIdentifiersContains2.Add("defaultstring");

        invalidUniqueSystemIdentifiersExactMatch2 = new List<string>();
        // Exact-match entries reject only whole identifiers such as '0' or 'OEM' (case ignored); a
        // longer value that merely contains them passes this list.
        invalidUniqueSystemIdentifiersExactMatch2.Add("oem");
        invalidUniqueSystemIdentifiersExactMatch2.Add("chassisserialnumber");
        invalidUniqueSystemIdentifiersExactMatch2.Add("serial#");
        invalidUniqueSystemIdentifiersExactMatch2.Add("0");
    }

    /// <summary>
    /// Returns true if this machine is running on a Virtual Machine.
    /// </summary>
    /// <returns></returns>
    public bool RunningOnVM()
    {
        // The result stays false on non-Windows systems, when WMI returns no computer-system rows,
        // and when any query step throws, because the empty catch swallows the exception.
        var found = false;
        try
        {
            if (Utils.RunningOnWindows())
            {
                var searcher = WMIHelper.GetSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                foreach (var queryObj in searcher.Get().Cast<ManagementObject>())
                {
                    // Manufacturer and model are lowercased, with null turned into empty, so they
                    // can be compared directly with the lower-case constants.
                    var manufacturer = (WMIHelper.GetValue(this, queryObj, WQL_MANUFACTURER) ?? string.Empty).ToLower();
                    var model = (WMIHelper.GetValue(this, queryObj, WQL_MODEL) ?? string.Empty).ToLower();

                    // Four independent tests, and the first match ends the scan. They are the same
                    // tests that RunningOnHyperV, RunningOnVMWare, RunningOnVirtualBox and
                    // RunningOnKVM each make alone, so a true here means one of those four would
                    // also report true.
                    if (!Utils.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_MICROSOFT) && model.Contains("virtual")) //Virtual PC
                    {
                        found = true;
                        break;
                    }

                    if (!Utils.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_VMWARE)) //VMWare
                    {
                        found = true;
                        break;
                    }

                    if (!Utils.IsNullOrEmpty(model) && model.Contains(WQL_VIRTUALBOX)) //Virtual Box
                    {
                        found = true;
                        break;
                    }

                    // Equals is an exact ordinal comparison of the lowercased values, so a
                    // manufacturer with extra words fails here even though the Contains tests
                    // above would accept such text.
                    if (!Utils.IsNullOrEmpty(manufacturer) && !Utils.IsNullOrEmpty(model) &&
                        manufacturer.Equals("red hat")  && model.Equals("kvm")) //KVM
                    {
                        found = true;
                        break;
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        return found;
    }

    /// <summary>
    /// Returns true if this machine is running on VMWare.
    /// </summary>
    /// <returns></returns>
    public bool RunningOnVMWare()
    {
        var found = false;
        try
        {
            if (Utils.RunningOnWindows())
            {
                var searcher = WMIHelper.GetSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                foreach (var queryObj in searcher.Get().Cast<ManagementObject>())
                {
                    var manufacturer = (WMIHelper.GetValue(this, queryObj, WQL_MANUFACTURER) ?? string.Empty).ToLower();
                    // Any computer-system row whose lowercased manufacturer contains WQL_VMWARE
                    // gives true; the model is not consulted.
                    if (!Utils.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_VMWARE))
                    {
                        found = true;
                        break;
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        return found;
    }

    /// <summary>
    /// Returns true if this machine is running on a Hyper-V Virtual Machine.
    /// </summary>
    /// <returns></returns>
    public bool RunningOnHyperV()
    {
        var found = false;
        try
        {
            if (Utils.RunningOnWindows())
            {
                var searcher = WMIHelper.GetSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                foreach (var queryObj in searcher.Get().Cast<ManagementObject>())
                {
                    var manufacturer = (WMIHelper.GetValue(this, queryObj, WQL_MANUFACTURER) ?? string.Empty).ToLower();
                    var model = (WMIHelper.GetValue(this, queryObj, WQL_MODEL) ?? string.Empty).ToLower();
                    // The manufacturer alone is not enough; the model must also contain 'virtual'
                    // for the row to count.
                    if (!Utils.IsNullOrEmpty(manufacturer) && manufacturer.Contains(WQL_MICROSOFT) &&
                        model.Contains("virtual"))
                    {
                        found = true;
                        break;
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        return found;
    }

    /// <summary>
    /// Returns true if this machine is running on Sun VirtualBox.
    /// </summary>
    /// <returns></returns>
    public bool RunningOnVirtualBox()
    {
        var found = false;
        try
        {
            if (Utils.RunningOnWindows())
            {
                var searcher = WMIHelper.GetSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                foreach (var queryObj in searcher.Get().Cast<ManagementObject>())
                {
                    // Only the model is read here; the manufacturer plays no part in this test.
                    var model = (WMIHelper.GetValue(this, queryObj, WQL_MODEL) ?? string.Empty).ToLower();
                    if (!Utils.IsNullOrEmpty(model) && model.Contains(WQL_VIRTUALBOX))
                    {
                        found = true;
                        break;
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        return found;
    }

    /// <summary>
    /// Returns true if this machine is running on KVM.
    /// </summary>
    /// <returns></returns>
    public bool RunningOnKVM()
    {
        var found = false;
        try
        {
            if (Utils.RunningOnWindows())
            {
                var searcher = WMIHelper.GetSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
                foreach (var queryObj in searcher.Get().Cast<ManagementObject>())
                {
                    var manufacturer = (WMIHelper.GetValue(this, queryObj, WQL_MANUFACTURER) ?? string.Empty).ToLower();
                    var model = (WMIHelper.GetValue(this, queryObj, WQL_MODEL) ?? string.Empty).ToLower();
                    // Both lowercased values must equal the expected pair exactly; a model with
                    // any extra text does not match.
                    if (!Utils.IsNullOrEmpty(manufacturer) &&
                        !Utils.IsNullOrEmpty(model) &&
                        manufacturer.Equals("red hat")  && model.Equals("kvm"))
                    {
                        found = true;
                        break;
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        return found;
    }

    /// <summary>
    /// Returns true if this machine is running on Terminal Services, false otherwise.
    /// </summary>
    /// <returns></returns>
    public bool RunningOnTerminalServer()
    {
        var found = false;
        try
        {
            // IsRemoteSession alone decides the answer; if that native call throws, the method
            // reports false instead of failing.
            found = TerminalServicesManager.NativeMethods.IsRemoteSession();
        }
        catch (Exception)
        {
        }

        return found;
    }

    /// <summary>
    /// Returns the logged in user.
    /// </summary>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public string GetLoggedInUser(out string errorMessage)
    {
        var user = string.Empty;
        errorMessage = string.Empty;
        if (!Utils.RunningOnWindows())
        {
            return string.Empty;
        }

        var currentPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
        if (currentPrincipal != null)
        {
            user = currentPrincipal.Identity.Name;
        }

        // errorMessage is filled from Utils.GetLastErrorMessage only when no name was obtained, so
        // a non-empty user always comes with an empty errorMessage.
        if (Utils.IsNullOrEmpty(user))
        {
            errorMessage = Utils.GetLastErrorMessage();
        }

        return user;
    }

    /// <summary>
    /// Returns an identifier of the current terminal server session made of the session id,
    /// the host name and the logged in user, empty when not running in a remote session.
    /// </summary>
    /// <returns></returns>
    public string GetTerminalServerUniqueIdentifier()
    {
        var id = string.Empty;
        // Unlike RunningOnTerminalServer, this method has no try/catch, so an exception from
        // IsRemoteSession or from the name lookups reaches the caller.
        var found = TerminalServicesManager.NativeMethods.IsRemoteSession();
        if (found)
        {
            var userName = string.Empty;
            var sessionId = Process.GetCurrentProcess().SessionId;
            var machineName = Dns.GetHostName();
            if (Utils.RunningOnWindows())
            {
                var currentPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                userName = currentPrincipal.Identity.Name;
            }

            id = string.Concat(sessionId.ToString(), "_", machineName, "_", userName);
        }

        return id;
    }

    /// <summary>
    /// Returns the Cpu Id of the first CPU.
    /// Deprecated since it always returns the ID of the first CPU.
    /// </summary>
    /// <returns></returns>
    public string GetFirstCPUID_Obsolete()
    {
        var cpUiD = string.Empty;
        if (Utils.RunningOnWindows())
        {
            try
            {
                // Processor rows are read in WMI order and the first non-empty ProcessorId is
                // returned, so any further processors are ignored; a query failure yields an empty
                // string.
                var searcher = WMIHelper.GetSearcher(WQL_SELECT_PROCESSOR);
                foreach (var queryObj in searcher.Get().Cast<ManagementObject>())
                {
                    cpUiD = WMIHelper.GetValue(this, queryObj, WQL_PROCESSOR_ID);
                    if (!Utils.IsNullOrEmpty(cpUiD))
                    {
                        return cpUiD;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns a semi colon separated list of the Cpu Id of each CPU.
    /// </summary>
    /// <returns></returns>
    public string GetCPUIDs_Obsolete()
    {
        var cpUiD = string.Empty;
        if (Utils.RunningOnWindows())
        {
            try
            {
                var searcher = WMIHelper.GetSearcher(WQL_SELECT_PROCESSOR);
                foreach (var queryObj in searcher.Get().Cast<ManagementObject>())
                {
                    var id = WMIHelper.GetValue(this, queryObj, WQL_PROCESSOR_ID);
                    if (!Utils.IsNullOrEmpty(id))
                    {
                        // The separator goes only before the second and later ids, so processors
                        // with ids A and B give 'A;B', and empty ids are skipped without leaving
                        // ';;'.
                        if (!Utils.IsNullOrEmpty(cpUiD))
                        {
                            cpUiD += ";";
                        }

                        cpUiD += id;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        return cpUiD;
    }

    /// <summary>
    /// Returns the first volume serial number.
    /// </summary>
    /// <returns></returns>
    public string GetFirstVolumeSerialNumber()
    {
        var volumeSerial = string.Empty;
        if (Utils.RunningOnWindows())
        {
            try
            {
                // An explicit localhost scope and a DriveType filter narrow the logical disks; the
                // first disk, in WMI order, that has both a name and a serial number wins.
                var wmiScope = WMIHelper.GetManagementScope("\\\\localhost\\ROOT\\CIMV2");
                var wmiQuery = WMIHelper.GetObjectQuery("SELECT * FROM Win32_LogicalDisk Where DriveType = 0 or DriveType = 1 or DriveType = 3 Or DriveType = 5");
                var wmiSearcher = WMIHelper.GetSearcher(wmiScope, wmiQuery);
                var wmiObjects = wmiSearcher.Get();
                foreach (var wmiObject in wmiObjects.Cast<ManagementObject>())
                {
                    // The per-disk try lets a disk whose properties cannot be read be skipped
                    // without ending the scan.
                    try
                    {
                        var driveName = WMIHelper.GetValue(this, wmiObject, WQL_NAME);
                        if (!Utils.IsNullOrEmpty(driveName))
                        {
                            volumeSerial = WMIHelper.GetValue(this, wmiObject, WQL_VOLUME_SERIAL_NUMBER);
                            if (!Utils.IsNullOrEmpty(volumeSerial))
                            {
                                // The serial is trimmed here; the outer catch and the non-Windows
                                // path both end in an empty string.
                                return volumeSerial.Trim();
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

        return string.Empty;
    }

    /// <summary>
    /// Returns the volume serial number of the first named logical disk.
    /// </summary>
    /// <returns></returns>
    private string GetFirstVolumeSerialNumber_2()
    {
        if (!Utils.RunningOnWindows())
        {
            return string.Empty;
        }

        try
        {
            var managementObjectCollection = new ManagementClass(WQL_LOGICAL_DISK).GetInstances();
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                var name = WMIHelper.GetValue(this, managementObject, WQL_NAME);
                if (Utils.IsNullOrEmpty(name))
                {
                    continue;
                }

                var volumeSerial = WMIHelper.GetValue(this, managementObject, WQL_VOLUME_SERIAL_NUMBER);
                if (!Utils.IsNullOrEmpty(volumeSerial))
                {
                    return volumeSerial;
                }
            }
        }
        catch
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the volume serial number for the specified volume.
    /// </summary>
    /// <param name="volumeName"></param>
    /// <returns></returns>
    public string GetVolumeSerialNumber(string volumeName)
    {
        if (!Utils.RunningOnWindows())
        {
            return string.Empty;
        }

        try
        {
            var managementObjectCollection = new ManagementClass(WQL_LOGICAL_DISK).GetInstances();
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                var name = WMIHelper.GetValue(this, managementObject, WQL_NAME);
                // Case-insensitive compare against the disk Name, so 'c:' finds 'C:'; the serial
                // is returned untrimmed, unlike GetFirstVolumeSerialNumber, and no match gives an
                // empty string.
                if (string.Compare(name, volumeName, true) == 0)
                {
                    return WMIHelper.GetValue(this, managementObject, WQL_VOLUME_SERIAL_NUMBER);
                }
            }
        }
        catch
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the universally unique identifier (UUID) of this machine.
    /// </summary>
    /// <returns></returns>
    public string GetSMBiosUUID()
    {
        if (!Utils.RunningOnWindows())
        {
            return string.Empty;
        }

        string UUID = string.Empty, machineName = "localhost";

        try
        {
            // Connecting explicitly before the query means a connection failure lands in the catch
            // and leaves UUID empty.
            var scope = new ManagementScope(string.Format("\\\\{0}\\root\\CIMV2", machineName), null);
            scope.Connect();
            var objectQuery = WMIHelper.GetObjectQuery("SELECT UUID FROM Win32_ComputerSystemProduct");
            var searcher = WMIHelper.GetSearcher(scope, objectQuery);

            foreach (ManagementObject managementObject in searcher.Get().Cast<ManagementObject>())
            {
                // Each row overwrites UUID, so with several rows the last one wins; a row whose
                // UUID is null throws here, and the value read so far is kept.
                UUID = managementObject["UUID"].ToString();
            }
        }
        catch
        {
        }

        return UUID.Trim();
    }

    /// <summary>
    /// Returns the mac address of the first physical NIC card.
    /// </summary>
    /// <returns></returns>
    public string GetFirstMACAddress()
    {
        // Keeps the separators as WMI reports them; use the overload with true to get only the hex
        // digits.
        return GetFirstMACAddress(false);
    }

    /// <summary>
    /// Returns the mac address of the first physical NIC card.
    /// </summary>
    /// <returns></returns>
    public string GetFirstMACAddress(bool stripSeparator)
    {
        if (!Utils.RunningOnWindows())
        {
            return string.Empty;
        }

        try
        {
            // Adapters come from getAdapterCollection, already filtered by the WMI query and
            // copied into a queue; the enumerator is reset before use, and the first adapter with
            // a non-empty MACAddress is returned.
            var adapterCollectionQueue = getAdapterCollection();
            var separators = new[] { ":", "-" };
            var adapterEnumerator = adapterCollectionQueue.GetEnumerator();
            adapterEnumerator.Reset();
            while (adapterEnumerator.MoveNext())
            {
                var wmiAdapter = (ManagementObject)adapterEnumerator.Current;
                try
                {
                    var macAddress = WMIHelper.GetValue(this, wmiAdapter, WQL_MAC_ADDRESS);
                    if (!Utils.IsNullOrEmpty(macAddress))
                    {
                        if (stripSeparator)
                        {
                            // Format removes every ':' and '-', so 'AA-BB-CC' becomes 'AABBCC'.
                            macAddress = Format(macAddress, separators);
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
    /// Removes each of the specified strings from the value.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    private string Format(string value, string[] format)
    {
        try
        {
            // Each separator is removed in turn with Replace; a null value throws inside the try
            // and is returned unchanged.
            var list = format;
            for (var i = 0; i < list.Length; i++)
            {
                value = value.Replace(list[i], "");
            }
        }
        catch
        {
        }

        return value;
    }

    /// <summary>
    /// Returns a semicolon separated list of mac address of the all physical NIC cards.
    /// </summary>
    /// <returns></returns>
    public string GetMACAddresses()
    {
        return GetMACAddresses(stripSeparator: false);
    }

    /// <summary>
    /// Returns a semicolon separated list of mac address of the all physical NIC cards.
    /// </summary>
    /// <returns></returns>
    public string GetMACAddresses(bool stripSeparator)
    {
        var macAddress = string.Empty;
        if (!Utils.RunningOnWindows())
        {
            return string.Empty;
        }

        try
        {
            var adapterCollectionQueue = getAdapterCollection();
            var separators = new[] { ":", "-" };
            var adapterEnumerator = adapterCollectionQueue.GetEnumerator();
            adapterEnumerator.Reset();
            while (adapterEnumerator.MoveNext())
            {
                var wmiAdapter = (ManagementObject)adapterEnumerator.Current;
                try
                {
                    var wmiMacAddress = WMIHelper.GetValue(this, wmiAdapter, WQL_MAC_ADDRESS);
                    if (!Utils.IsNullOrEmpty(wmiMacAddress))
                    {
                        // Builds output in the form 'M1;M2': ';' appears only between non-empty
                        // addresses, each address is stripped first when stripSeparator is set,
                        // and adapters whose value cannot be read are skipped.
                        if (!Utils.IsNullOrEmpty(macAddress))
                        {
                            macAddress += ";";
                        }

                        if (stripSeparator)
                        {
                            wmiMacAddress = Format(wmiMacAddress, separators);
                        }

                        macAddress += wmiMacAddress;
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

        return macAddress;
    }

    /// <summary>
    /// Returns the BIOS serial number of this machine.
    /// </summary>
    /// <returns></returns>
    public string GetBiosUuid()
    {
        if (!Utils.RunningOnWindows())
        {
            return string.Empty;
        }

        var uuid = string.Empty;
        try
        {
            // Reads SerialNumber from Win32_BIOS, not a UUID property, and stops at the first
            // non-empty value; GetUniqueSystemIdentifier1 and the VM branch of
            // GetUniqueSystemIdentifierEx3 use this as the VM identifier.
            var searcher = WMIHelper.GetSearcher(WQL_SELECT_BIOS);
            foreach (ManagementObject managementObject in searcher.Get().Cast<ManagementObject>())
            {
                uuid = WMIHelper.GetValue(this, managementObject, WQL_SERIAL_NUMBER);
                if (!Utils.IsNullOrEmpty(uuid))
                {
                    break;
                }
            }
        }
        catch
        {
        }

        // Only trimmed, so inner spaces are kept; GetBIOSSerialNumberEx removes them, so the two
        // can return different strings for the same BIOS.
        return uuid.Trim();
    }

    /// <summary>
    /// Returns the serial number of the system motherboard.
    /// </summary>
    /// <returns></returns>
    public string GetMotherBoardSerialNumber()
    {
        // The error text is discarded; call the Ex form to learn why a value came back empty.
        return GetMotherBoardSerialNumberEx(out var errorMessage);
    }

    /// <summary>
    /// Returns the serial number of the system motherboard.
    /// </summary>
    /// <returns></returns>
    public string GetMotherBoardSerialNumberEx(out string errorMessage)
    {
        var serialNumber = string.Empty;
        errorMessage = string.Empty;
        if (!Utils.RunningOnWindows())
        {
            errorMessage = "GetMotherBoardSerialNumber: Unsupported operating system.";
            return string.Empty;
        }

        string queryResult = null;
        try
        {
            var searcher = WMIHelper.GetSearcher(WQL_SELECT_BASEBOARD);
            foreach (ManagementObject managementObject in searcher.Get().Cast<ManagementObject>())
            {
                // Takes the first non-empty SerialNumber over the baseboard rows; if all are empty
                // the last value read is kept, and the check below then discards it.
                queryResult = WMIHelper.GetValue(this, managementObject, WQL_SERIAL_NUMBER);
                if (!Utils.IsNullOrEmpty(queryResult))
                {
                    break;
                }
            }
        }
        catch (Exception e)
        {
            // A failing query is reported through errorMessage while the result stays empty, so no
            // exception leaves this method.
            errorMessage = e.GetAllMessages();
        }

        if (!Utils.IsNullOrEmpty(queryResult))
        {
            queryResult = queryResult.Trim();
            // Outer whitespace is trimmed and every inner space removed, so ' AB 12 34 ' becomes
            // 'AB1234'.
            serialNumber = queryResult.Replace(" ", string.Empty);
        }

        return serialNumber;
    }

    /// <summary>
    /// Returns the serial number of the system enclosure.
    /// </summary>
    /// <returns></returns>
    public string GetSystemEnclosureSerialNumber()
    {
        return GetSystemEnclosureSerialNumberEx(out var errorMessage);
    }

    /// <summary>
    /// Returns the serial number of the system enclosure.
    /// </summary>
    /// <returns></returns>
    public string GetSystemEnclosureSerialNumberEx(out string errorMessage)
    {
        var serialNumber = string.Empty;
        errorMessage = string.Empty;
        if (!Utils.RunningOnWindows())
        {
            errorMessage = "GetSystemEnclosureSerialNumberEx: operating system not sipported. ";
            return string.Empty;
        }

        string queryResult = null;
        try
        {
            // Same flow as GetMotherBoardSerialNumberEx, reading SerialNumber from
            // Win32_SystemEnclosure instead of the baseboard.
            var searcher = WMIHelper.GetSearcher( "Select * FROM Win32_SystemEnclosure");
            foreach (ManagementObject managementObject in searcher.Get().Cast<ManagementObject>())
            {
                queryResult = WMIHelper.GetValue(this, managementObject, WQL_SERIAL_NUMBER);
                if (!Utils.IsNullOrEmpty(queryResult))
                {
                    break;
                }
            }
        }
        catch (Exception e)
        {
            errorMessage = e.GetAllMessages();
        }

        if (!Utils.IsNullOrEmpty(queryResult))
        {
            queryResult = queryResult.Trim();
            serialNumber = queryResult.Replace(" ", string.Empty);
        }

        return serialNumber;
    }

    /// <summary>
    /// Returns the serial number of the system bios.
    /// </summary>
    /// <returns></returns>
    public string GetBIOSSerialNumber()
    {
        return GetBIOSSerialNumberEx(out var errorMessage);
    }

    /// <summary>
    /// Returns the serial number of the system bios.
    /// </summary>
    /// <returns></returns>
    public string GetBIOSSerialNumberEx(out string errorMessage)
    {
        var serialNumber = string.Empty;
        errorMessage = string.Empty;
        if (!Utils.RunningOnWindows())
        {
            errorMessage = "GetBIOSSerialNumberEx: operating system not supported. ";
            return string.Empty;
        }

        string queryResult = null;
        try
        {
            // Same query as GetBiosUuid, but here the result also loses its inner spaces and
            // failures are reported through errorMessage.
            var searcher = WMIHelper.GetSearcher( WQL_SELECT_BIOS);
            foreach (ManagementObject managementObject in searcher.Get().Cast<ManagementObject>())
            {
                queryResult = WMIHelper.GetValue(this, managementObject, WQL_SERIAL_NUMBER);
                if (!Utils.IsNullOrEmpty(queryResult))
                {
                    break;
                }
            }
        }
        catch (Exception e)
        {
            errorMessage = e.GetAllMessages();
        }

        if (!Utils.IsNullOrEmpty(queryResult))
        {
            queryResult = queryResult.Trim();
            serialNumber = queryResult.Replace(" ", string.Empty);
        }

        return serialNumber;
    }

    /// <summary>
    /// Returns the serial number of the computer system.
    /// </summary>
    /// <returns></returns>
    public string GetComputerSystemSerialNumber()
    {
        return GetComputerSystemSerialNumberEx(out var errorMessage);
    }

    /// <summary>
    /// Returns the serial number of the computer system.
    /// </summary>
    /// <returns></returns>
    public string GetComputerSystemSerialNumberEx(out string errorMessage)
    {
        var serialNumber = string.Empty;
        errorMessage = string.Empty;
        if (!Utils.RunningOnWindows())
        {
            errorMessage = "GetComputerSystemSerialNumberEx: operating system not supported. ";
            return string.Empty;
        }

        string queryResult = null;
        try
        {
            var searcher = WMIHelper.GetSearcher( "Select * FROM Win32_ComputerSystemProduct");
            foreach (ManagementObject managementObject in searcher.Get().Cast<ManagementObject>())
            {
                // Reads IdentifyingNumber from Win32_ComputerSystemProduct, then normalises it
                // like the other serial numbers.
                queryResult = WMIHelper.GetValue(this, managementObject, "IdentifyingNumber");
                if (!Utils.IsNullOrEmpty(queryResult))
                {
                    break;
                }
            }
        }
        catch (Exception e)
        {
            errorMessage = e.GetAllMessages();
        }

        if (!Utils.IsNullOrEmpty(queryResult))
        {
            queryResult = queryResult.Trim();
            serialNumber = queryResult.Replace(" ", string.Empty);
        }

        return serialNumber;
    }

    /// <summary>
    /// Returns a fully qualified name of a computer in an Active Directory Services domain the network.
    /// </summary>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public string GetActiveDirectoryComputerDomain(out string errorMessage)
    {
        var appDomain = string.Empty;
        errorMessage = string.Empty;
        if (!Utils.RunningOnWindows())
        {
            return string.Empty;
        }

        try
        {
            // Asks for the domain that the computer account belongs to; any exception, such as on
            // a machine that is not domain-joined, becomes errorMessage and an empty result.
            var domain = Domain.GetComputerDomain();
            if (domain != null)
            {
                appDomain = domain.Name;
            }
        }
        catch (Exception e)
        {
            errorMessage = e.GetAllMessages();
        }

        return appDomain;
    }

    /// <summary>
    /// Returns a fully qualified name of a network application in an Active Directory Services domain the network.
    /// </summary>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public string GetActiveDirectoryAppDomain(out string errorMessage)
    {
        errorMessage = string.Empty;
        if (!Utils.RunningOnWindows())
        {
            return string.Empty;
        }

        try
        {
            // GetCurrentDomain works from the current user's security context, so it can differ
            // from GetActiveDirectoryComputerDomain when the user belongs to another domain.
            var domain = Domain.GetCurrentDomain();
            if (domain != null)
            {
                return domain.Name;
            }
        }
        catch (Exception e)
        {
            errorMessage = e.GetAllMessages();
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the machine name.
    /// </summary>
    /// <returns></returns>
    public string GetMachineName()
    {
        return Environment.MachineName;
    }

    /// <summary>
    /// Returns true if the application is running as an MSIX / Windows UWP (Universal Windows Platform) app, false otherwise.
    /// </summary>
    /// <returns></returns>
    private static bool IsUwpApplication()
    {
        // Only GetOperatingSystem uses this check, to choose which registry reader serves as its
        // fallback.
        return Qlm.Windows.AppInstallChecker.IsRunningAsUWP();
    }

    /// <summary>
    /// Returns true if this application is running as an MSIX / Windows UWP (Universal Windows Platform) app, false otherwise.
    /// </summary>
    /// <returns></returns>
    public bool IsRunningAsUwp()
    {
        var isUWP = false;
        return isUWP;
    }

    /// <summary>
    /// Returns the operating system of the system.
    /// </summary>
    /// <returns></returns>
    [SupportedOSPlatform("windows")]
    public string GetOperatingSystem()
    {
        var operatingSystem = string.Empty;
        // The packaging check runs before the Windows test so that its answer is ready for the
        // registry fallback below.
        var runtime = IsUwpApplication();

        if (!Utils.RunningOnWindows())
        {
            return string.Empty;
        }

        try
        {
            var searcher = WMIHelper.GetSearcher(WQL_ROOT_CIMV2, WQL_SELECT_OPERATING_SYSTEM);
            foreach (ManagementObject queryObj in searcher.Get().Cast<ManagementObject>())
            {
                // The Caption of the first operating-system row with a non-empty value is the
                // preferred source.
                operatingSystem = WMIHelper.GetValue(this, queryObj, "Caption");
                if (!Utils.IsNullOrEmpty(operatingSystem))
                {
                    break;
                }
            }
        }
        catch
        {
        }

        // Registry fallback, used only when WMI gave nothing: packaged apps read productName
        // through RegistryHelper and other apps through Microsoft.Win32.Registry, and a failure in
        // either leaves the result empty.
        if (Utils.IsNullOrEmpty(operatingSystem))
        {
            try
            {
                if (runtime)
                {
                    operatingSystem = RegistryHelper.GetValue(RegHive.HKEY_LOCAL_MACHINE,
                        "Software\\Microsoft\\Windows NT\\CurrentVersion", "productName");
                }

                if (Utils.IsNullOrEmpty(operatingSystem) && !runtime)
                {
                    using var key = Microsoft.Win32.Registry.LocalMachine
                        .OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion");

                    operatingSystem = (string)key.GetValue("productName");
                }
            }
            catch
            {
            }
        }

        return operatingSystem;
    }

    /// <summary>
    /// Returns LogOn As Account.  (Set as a property of a service in Windows)
    /// </summary>
    /// <param name="serviceName"></param>
    /// <returns></returns>
    public string GetServiceLogonInfo(string serviceName)
    {
        if (!Utils.RunningOnWindows())
        {
            // Non-Windows returns null, while a missing service or a failed query returns an empty
            // string, so callers must handle both.
            return null;
        }

        try
        {
            // Backslashes and single quotes are escaped for the WQL string literal, so a name a'b
            // becomes a\'b; null is treated as empty.
            var escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            var queryObject = WMIHelper.GetSelectQuery(
                string.Format("select name, startname from Win32_Service where name = '{0}'", escapedServiceName));
            using var wmiSearcher = WMIHelper.GetSearcher(queryObject);
            foreach (ManagementObject queryObj in wmiSearcher.Get())
            {
                // The first matching service's start name is returned; a null startname throws
                // inside the try and yields an empty string.
                return queryObj["startname"].ToString();
            }
        }
        catch
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the serial number of the USB drive the calling assembly is located on.
    /// </summary>
    /// <returns></returns>
    public string GetUSBSerialNumber()
    {
        // GetCallingAssembly names the assembly whose code called this method, so the drive
        // checked is the one holding that caller's file, not this library's.
        var callingAssembly = Assembly.GetCallingAssembly();
        var path = Path.GetDirectoryName(callingAssembly.Location);

        return GetUSBSerialNumber(path);
    }

    /// <summary>
    /// Returns the serial number of the USB drive that holds the specified path.
    /// </summary>
    /// <returns></returns>
    public string GetUSBSerialNumber(string path)
    {
        string serialNumber = null;
        if (!Utils.RunningOnWindows())
        {
            return null;
        }

        try
        {
            // GetPathRoot turns 'E:\app\bin' into 'E:\'; only its first character takes part in
            // the compare below.
            var driver = Path.GetPathRoot(path);
            var searcher = WMIHelper.GetSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'");
            foreach (ManagementObject queryObj in searcher.Get().Cast<ManagementObject>())
            {
                // The physical-media object is looked up by the drive's DeviceID before the drive
                // letter is checked, but its SerialNumber is read only for the matching drive.
                var physicalMedia =
                    WMIHelper.GetManagementObject(
                        "Win32_PhysicalMedia.Tag='" + queryObj["DeviceID"]?.ToString() + "'");
                var logicalDriveName = GetLogicalDriveName(queryObj);
                // Compares a single character, case ignored: logical drive 'e:' matches root
                // 'E:\', while an empty name from GetLogicalDriveName does not match a non-empty
                // root.
                if (string.Compare(logicalDriveName, 0, driver, 0, 1, true) == 0)
                {
                    serialNumber = physicalMedia[WQL_SERIAL_NUMBER].ToString();
                    break;
                }
            }
        }
        catch
        {
        }

        // Non-Windows returns null; a path not on a USB drive, or any failure, returns an empty
        // string.
        return serialNumber ?? string.Empty;
    }

    /// <summary>
    /// Walks two WMI association hops, from the disk drive to its partitions and from each
    /// partition to its logical disks, and returns the Name of the first logical disk found, such
    /// as 'E:'. Infinite timeouts make both queries wait for WMI however long it takes, and any
    /// failure gives an empty string.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private string GetLogicalDriveName(ManagementObject driveToUse)
    {
        try
        {
            var associationString = "Associators of {Win32_DiskDrive.DeviceID='" +
                                    driveToUse.Properties["DeviceID"].Value.ToString() +
                                    "'}where AssocClass=Win32_DiskDriveToDiskPartition";
            var searcher = WMIHelper.GetSearcher(associationString);
            searcher.Options.Timeout = ManagementOptions.InfiniteTimeout;
            foreach (ManagementObject partitionToUse in searcher.Get())
            {
                var associationStringEx = "Associators of {Win32_DiskPartition.DeviceID='" +
                                          partitionToUse.Properties["DeviceID"].Value.ToString() +
                                          "'} where AssocClass=Win32_LogicalDiskToPartition";
                var searcher2 = WMIHelper.GetSearcher(associationStringEx);
                searcher2.Options.Timeout = ManagementOptions.InfiniteTimeout;
                Console.WriteLine("DeviceID: {0}  BootPartition: {1}",
                    partitionToUse.Properties["DeviceID"].Value.ToString(),
                    partitionToUse.Properties["BootPartition"].Value.ToString());
                foreach (ManagementBaseObject logicalDriveToUse in searcher2.Get())
                {
                    return logicalDriveToUse.Properties[WQL_NAME].Value.ToString();
                }
            }
        }
        catch
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// Copies the adapter rows into a Queue so callers can enumerate them after the using
    /// declaration has disposed the searcher; a failure part way returns the rows queued so far,
    /// possibly none.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private Queue getAdapterCollection()
    {
        var queue = new Queue();
        try
        {
            var query = WQL_SELECT_NETWORK_ADAPTER;
            var selectQuery = WMIHelper.GetSelectQuery(query);
            using var results = WMIHelper.GetSearcher(selectQuery);
            foreach (ManagementObject management in results.Get().Cast<ManagementObject>())
            {
                queue.Enqueue(management);
            }
        }
        catch
        {
        }

        return queue;
    }

    [SupportedOSPlatform("windows")]
    private bool GetPropertyValue(ManagementObject wmiObject, string property)
    {
        object value = null;
        bool temp;
        var returnValue = false;
        try
        {
            if (wmiObject != null)
            {
                value = wmiObject[property];
                if (value != null)
                {
                    temp = (bool)value;
                    returnValue = temp;
                }
            }
        }
        catch
        {
        }

        return returnValue;
    }

    [SupportedOSPlatform("windows")]
    private uint GetIpUIntPropertyValue(ManagementObject wmiObject, string property)
    {
        object value = null;
        uint value2;
        uint returnValue = 0u;
        try
        {
            if (wmiObject != null)
            {
                value = wmiObject[property];
                if (value != null)
                {
                    value2 = (uint)value;
                    returnValue = value2;
                }
            }
        }
        catch
        {
        }

        return returnValue;
    }

    [SupportedOSPlatform("windows")]
    private string GetIpArrayPropertyValue(ManagementObject wmiObject, string property)
    {
        object temp = null;
        var returnValue = string.Empty;
        try
        {
            if (wmiObject != null)
            {
                temp = wmiObject[property];
                if (temp != null)
                    returnValue = (string)temp;
            }
        }
        catch
        {
            returnValue = string.Empty;
        }

        if (returnValue == null)
        {
            returnValue = string.Empty;
        }

        return returnValue;
    }

    /// <summary>
    /// Returns true if this identifier can be used as a unique identifier.
    /// </summary>
    /// <param name="identifier"></param>
    /// <returns></returns>
    public bool IsValidIdentifier1(string identifier)
    {
        try
        {
            // Null or empty input is rejected before anything else, so IsNotListedAsException is
            // never reached with such input.
            if (Utils.IsNullOrEmpty(identifier))
            {
                return false;
            }

            // Lowercasing and trimming happen before the length test, so ' ab ' (two visible
            // characters) is rejected while 'abc' goes on.
            identifier = identifier.ToLower().Trim();
            if (identifier.Length <= 2)
            {
                return false;
            }

            // Rejections are checked in this order: prefix, substring, exact match; for example
            // 'none' and 'not applicable' fail on the prefixes 'none' and 'not'.
            foreach (var item in invalidUniqueSystemIdentifiersStartsWith1)
            {
                if (identifier.StartsWith(item))
                {
                    return false;
                }
            }

            foreach (var item in invalidUniqueSystemIdentifiersContains1)
            {
                if (identifier.Contains(item))
                {
                    return false;
                }
            }

            foreach (var item in invalidUniqueSystemIdentifiersExactMatch1)
            {
                if (string.Compare(item, identifier, true) == 0)
                {
                    return false;
                }
            }
        }
        catch
        {
        }

        // The exception list is checked after the built-in lists, using the lowercased, trimmed
        // identifier to match the lowercased entries the property setter stored; an identifier
        // found there is rejected.
        if (!IsNotListedAsException(identifier))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true if this identifier can be used as a unique identifier.
    /// </summary>
    /// <param name="identifier"></param>
    /// <returns></returns>
    public bool IsValidIdentifier2(string identifier)
    {
        try
        {
            // The first test runs in full, exception list included, before the second lists are
            // applied.
            if (!IsValidIdentifier1(identifier))
            {
                return false;
            }

            // identifier is still the caller's original string here, so '00000000ABC' fails the
            // '00000000' prefix, and 'Serial#' fails the exact match because that compare ignores
            // case.
            foreach (var item in invalidUniqueSystemIdentifiersStartsWith2)
            {
                if (identifier.StartsWith(item))
                {
                    return false;
                }
            }

            foreach (var item in invalidUniqueSystemIdentifiersContains2)
            {
                if (identifier.Contains(item))
                {
                    return false;
                }
            }

            foreach (var item in invalidUniqueSystemIdentifiersExactMatch2)
            {
                if (string.Compare(item, identifier, true) == 0)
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

    /// <summary>
    /// Returns false when the identifier equals one of the entries parsed from
    /// UniqueSystemIdentifierExceptions, using a case-sensitive ordinal Equals; with no list set,
    /// every identifier passes.
    /// </summary>
    private bool IsNotListedAsException(string identifier)
    {
        try
        {
            if (exceptionsUniqueSystemIdentifiers != null)
            {
                foreach (var item in exceptionsUniqueSystemIdentifiers)
                {
                    if (string.Equals(identifier, item))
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
    /// Gets the exceptions unique system identifier as a comma separated string.
    /// </summary>
    /// <value>The exceptions unique system identifier.</value>
    public string UniqueSystemIdentifierExceptions
    {
        get => exceptionsUniqueSystemIdentifiersCsv;

        set
        {
            // Only a non-empty value rebuilds the list. Each comma-separated entry is lowercased
            // but not trimmed, so 'AB1,CD2' stores 'ab1' and 'cd2', and spaces around a comma stay
            // part of the entry.
            if (!Utils.IsNullOrEmpty(value))
            {
                var strArray1 = value.Split(',');
                exceptionsUniqueSystemIdentifiers = new List<string>();
                var i = 0;

                while (i < strArray1.Length)
                {
                    var str = strArray1[i];
                    exceptionsUniqueSystemIdentifiers.Add(str.ToLower());
                    ++i;
                }
            }

            // The raw text is stored for the getter whatever it is, empty included.
            exceptionsUniqueSystemIdentifiersCsv = value;
        }
    }

    /// <summary>
    /// Returns a Docker/BIOS/MotherBoard/SystemEnclosure/ComputerSystem/FirstVolumeSerial/FirstMacAddress/MachineName based unique identifier of a computer.
    /// </summary>
    /// <returns></returns>
    public string GetUniqueSystemIdentifier1()
    {
        var empty = string.Empty;
        // Fixed priority: container machine name, VM BIOS serial, motherboard, enclosure, BIOS
        // serial, computer-system number, first volume serial, first MAC, then machine name. Each
        // candidate must pass IsValidIdentifier1, except the container name, which only needs to
        // be non-empty.
        if (RunningInDockerContainer())
        {
            empty = GetMachineName();
            if (!Utils.IsNullOrEmpty(empty))
            {
                return empty;
            }
        }

        if (RunningOnVM())
        {
            empty = GetBiosUuid();
            if (IsValidIdentifier1(empty))
            {
                return empty;
            }
        }

        empty = GetMotherBoardSerialNumber();
        if (IsValidIdentifier1(empty))
        {
            return empty;
        }

        empty = GetSystemEnclosureSerialNumber();
        if (IsValidIdentifier1(empty))
        {
            return empty;
        }

        empty = GetBIOSSerialNumber();
        if (IsValidIdentifier1(empty))
        {
            return empty;
        }

        empty = GetComputerSystemSerialNumber();
        if (IsValidIdentifier1(empty))
        {
            return empty;
        }

        empty = GetFirstVolumeSerialNumber();
        if (IsValidIdentifier1(empty))
        {
            return empty.Trim();
        }

        // Last resort: the first MAC address if it passes, otherwise the machine name, returned
        // without validation, so a value comes back whenever the machine name is non-empty.
        empty = GetFirstMACAddress();
        if (!IsValidIdentifier1(empty))
        {
            empty = GetMachineName();
        }

        return empty.Trim();
    }

    /// <summary>
    /// Returns a combination of the valid identifiers selected by the specified bindings, each followed by a separator.
    /// </summary>
    /// <param name="licenseBinding">Uses the bit values of QlmLicenseLib.ECombinedLicenseBinding.</param>
    /// <returns></returns>
    public string GetUniqueCombinedSystemIdentifier(int licenseBinding)
    {
        var empty = string.Empty;
        // Each selected identifier that passes its test is appended and followed by '::', in the
        // fixed order below rather than bit order; with motherboard 'ABC' and first MAC 'DEF'
        // selected and valid, the result is 'ABC::DEF::'. Nothing selected or nothing valid gives
        // an empty string.
        var identification = "::";

        if (Utils.BitTest(licenseBinding, (int)ECombinedLicenseBinding.VirtualMachineBIOSUUID))
        {
            var text = GetBiosUuid();
            if (IsValidIdentifier2(text))
            {
                empty = empty + text + identification;
            }
        }

        if (Utils.BitTest(licenseBinding, (int)ECombinedLicenseBinding.MotherboardSerialNumber))
        {
            var text = GetMotherBoardSerialNumber();
            // The motherboard serial is checked with the first test only, while every other source
            // in this method must pass IsValidIdentifier2.
            if (IsValidIdentifier1(text))
            {
                empty = empty + text + identification;
            }
        }

        if (Utils.BitTest(licenseBinding, (int)ECombinedLicenseBinding.SystemEnclosureSerialNumber))
        {
            var text = GetSystemEnclosureSerialNumber();
            if (IsValidIdentifier2(text))
            {
                empty = empty + text + identification;
            }
        }

        if (Utils.BitTest(licenseBinding, (int)ECombinedLicenseBinding.BIOSSerialNumber))
        {
            var text = GetBIOSSerialNumber();
            if (IsValidIdentifier2(text))
            {
                empty = empty + text + identification;
            }
        }

        if (Utils.BitTest(licenseBinding, (int)ECombinedLicenseBinding.ComputerSystemSerialNumber))
        {
            var text = GetComputerSystemSerialNumber();
            if (IsValidIdentifier2(text))
            {
                empty = empty + text + identification;
            }
        }

        if (Utils.BitTest(licenseBinding, (int)ECombinedLicenseBinding.VolumeSerialNumber))
        {
            var text = GetFirstVolumeSerialNumber();
            if (IsValidIdentifier2(text))
            {
                empty = empty + text + identification;
            }
        }

        if (Utils.BitTest(licenseBinding, (int)ECombinedLicenseBinding.MACAddress))
        {
            var text = GetFirstMACAddress();
            if (IsValidIdentifier2(text))
            {
                empty = empty + text + identification;
            }
        }

        if (Utils.BitTest(licenseBinding, (int)ECombinedLicenseBinding.ComputerName))
        {
            var text = GetMachineName();
            if (IsValidIdentifier2(text))
            {
                empty = empty + text + identification;
            }
        }

        // Trim removes only whitespace, so the trailing '::' stays in the result.
        return empty.Trim();
    }

    /// <summary>
    /// Returns a unique system identifier based on the first valid hardware identifier found.
    /// </summary>
    /// <returns></returns>
    public string GetUniqueSystemIdentifier2()
    {
        // Same as the Ex form with all bindings, with the decision log dropped.
        return GetUniqueSystemIdentifierEx2(out string decisionLog);
    }

    /// <summary>
    /// Returns a unique system identifier based on the first valid hardware identifier found,
    /// together with a log of the identifiers that were checked.
    /// </summary>
    /// <returns></returns>
    public string GetUniqueSystemIdentifierEx2(out string decisionLog)
    {
        // Passes ECombinedLicenseBinding.All as the binding mask to GetUniqueSystemIdentifierEx3.
        return GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding.All, out decisionLog);
    }

    /// <summary>
    /// Returns a unique system identifier based on the first valid hardware identifier found among the specified bindings,
    /// together with a log of the identifiers that were checked.
    /// </summary>
    /// <returns></returns>
    public string GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding combinedLicenseBinding, out string decisionLog)
    {
        var result = string.Empty;
        decisionLog = string.Empty;
        // The log collects one entry per source tried; the finally block copies it into
        // decisionLog on every exit, early returns included, so callers can see why a value was
        // chosen or rejected.
        var log = new StringBuilder();

        try
        {
            // Each binding is tested as a flag in the mask; a source whose flag is clear is
            // skipped without a log entry.
            var isDockerContainer = (combinedLicenseBinding & ECombinedLicenseBinding.DockerContainer) == ECombinedLicenseBinding.DockerContainer;
            if (isDockerContainer)
            {
                // Inside a container the machine name is returned when non-empty; an empty name
                // falls through to the hardware sources without a log line.
                isDockerContainer = RunningInDockerContainer();
                if (isDockerContainer)
                {
                    result = Environment.MachineName;
                    if (!Utils.IsNullOrEmpty(result))
                    {
                        log.AppendFormat("GetUniqueSystemIdentifier2: Using DockerContainer SN: {0}. ", result);
                        return result;
                    }
                }
                else
                {
                    log.Append("GetUniqueSystemIdentifier2: Not running in DockerContainer. ");
                }
            }

            // The VM BIOS serial is tried only when RunningOnVM recognises a hypervisor; a
            // rejected value is logged and the search continues.
            var condition = (combinedLicenseBinding & ECombinedLicenseBinding.VirtualMachineBIOSUUID) == ECombinedLicenseBinding.VirtualMachineBIOSUUID;
            if (condition)
            {
                var isInVM = RunningOnVM();
                if (isInVM)
                {
                    result = GetBiosUuid();
                    if (!IsValidIdentifier2(result))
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
                    log.Append("GetUniqueSystemIdentifier2: Not running in VM. ");
                }
            }

            condition = (combinedLicenseBinding & ECombinedLicenseBinding.MotherboardSerialNumber) == ECombinedLicenseBinding.MotherboardSerialNumber;
            if (condition)
            {
                // From here each enabled source is tried in turn, and the first value passing
                // IsValidIdentifier2 is returned, with the Ex readers' error text added to the
                // rejection entry.
                result = GetMotherBoardSerialNumberEx(out var errorMessage);
                if (!IsValidIdentifier2(result))
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: Motherboard SN rejected: {0}. Error: {1}", result, errorMessage);
                }
                else
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: Extracted Motherboard SN: {0}.", result);
                    return result;
                }
            }

            condition = (combinedLicenseBinding & ECombinedLicenseBinding.SystemEnclosureSerialNumber) == ECombinedLicenseBinding.SystemEnclosureSerialNumber;
            if (condition)
            {
                result = GetSystemEnclosureSerialNumberEx(out var errorMessage);
                if (!IsValidIdentifier2(result))
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: System Enclosure SN rejected: {0}. Error: {1}", result, errorMessage);
                }
                else
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: Extracted System Enclosure SN: {0}. ", result);
                    return result;
                }
            }

            condition = (combinedLicenseBinding & ECombinedLicenseBinding.BIOSSerialNumber) == ECombinedLicenseBinding.BIOSSerialNumber;
            if (condition)
            {
                result = GetBIOSSerialNumberEx(out var errorMessage);
                if (!IsValidIdentifier2(result))
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: BIOD SN rejected: {0}. Error: {1}", result, errorMessage);
                }
                else
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: Extracted BIOS SN: {0}. ", result);
                    return result;
                }
            }

            condition = (combinedLicenseBinding & ECombinedLicenseBinding.ComputerSystemSerialNumber) == ECombinedLicenseBinding.ComputerSystemSerialNumber;
            if (condition)
            {
                result = GetComputerSystemSerialNumberEx(out string errorMessage);
                var isComputerSystemSerialNumberValid = IsValidIdentifier2(result);
                if (!isComputerSystemSerialNumberValid)
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: Computer System SN rejected: {0}. Error: {1} ", result, errorMessage);
                }
                else
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer System SN: {0}. ", result);
                    return result;
                }
            }

            condition = (combinedLicenseBinding & ECombinedLicenseBinding.VolumeSerialNumber) == ECombinedLicenseBinding.VolumeSerialNumber;
            if (condition)
            {
                result = GetFirstVolumeSerialNumber();

                var isFirstVolumeSerialNumberValid = IsValidIdentifier2(result);
                if (!isFirstVolumeSerialNumberValid)
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: First Volume SN rejected: {0}. ", result);
                }
                else
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Volume SN: {0}. ", result);
                    return result.Trim();
                }
            }

            condition = (combinedLicenseBinding & ECombinedLicenseBinding.MACAddress) == ECombinedLicenseBinding.MACAddress;
            if (condition)
            {
                result = GetFirstMACAddress();
                var isFirstMacAddressValid = IsValidIdentifier2(result);
                if (!isFirstMacAddressValid)
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: First MAC address rejected: {0}. ", result);
                }
                else
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Mac Address: {0}. ", result);
                    return result.Trim();
                }
            }

            // Unlike the sources above, the machine name ends the search whether it passes or not;
            // the log records the verdict, but the name is returned either way.
            condition = (combinedLicenseBinding & ECombinedLicenseBinding.ComputerName) == ECombinedLicenseBinding.ComputerName;
            if (condition)
            {
                result = GetMachineName();

                var isComputerNameValid = IsValidIdentifier2(result);
                if (!isComputerNameValid)
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: Computer Name rejected: {0}. ", result);
                }
                else
                {
                    log.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer Name: {0}. ", result);
                }
            }

            // result holds the value tried last: the machine name when that flag is set, otherwise
            // the last rejected value, or empty if no flag led to a read.
            return result.Trim();
        }
        finally
        {
            decisionLog = log.ToString();
        }
    }

    private bool IsLegacyOperatingSystem
    {
        get
        {
            int major = Environment.OSVersion.Version.Major;
            int minor = Environment.OSVersion.Version.Minor;
            double kernelVersion = major + (minor/10.0);
            return kernelVersion  <= 6.1;
        }
    }

    /// <summary>
    /// Adds an identifier that must not be used as a unique identifier.
    /// </summary>
    /// <param name="identifier"></param>
    public void AddInvalidUniqueSystemIdentifiers(string identifier)
    {
        if (!Utils.IsNullOrEmpty(identifier))
        {
            try
            {
                // Appended to the first-test prefix list, so it affects IsValidIdentifier1 and,
                // through it, IsValidIdentifier2; prefixes are compared with the lowercased
                // identifier, so an entry containing upper-case letters never matches.
                invalidUniqueSystemIdentifiersStartsWith1.Add(identifier);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Returns true if the application is running inside a docker container.
    /// </summary>
    /// <returns></returns>
    public bool RunningInDockerContainer()
    {
        var found = false;
        // Detection rests only on this environment variable; an unset variable, or a value whose
        // conversion by ToBoolean throws, leaves the answer false.
        var value = Utils.GetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER");
        if (!Utils.IsNullOrEmpty(value))
        {
            try
            {
                found = value.ToBoolean();
            }
            catch
            {
            }
        }

        return found;
    }

    /// <summary>
    /// Determines whether the specified <paramref name="ipAddress"/> is in the specified <paramref name="subnetMask"/>.
    /// </summary>
    /// <param name="ipAddress">IP Address.</param>
    /// <param name="subnetMask">Subnet Mask.</param>
    /// <returns>true if IP Address is in subnet mask; otherwise, false.</returns>
    public bool IsInSubnet(string ipAddress, string subnetMask)
    {
        bool result = false;

        try
        {
            // subnetMask must be in prefix form: the network address, then '/', then the prefix
            // length. A missing prefix, unparsable text or mismatched address families end in the
            // catch and return false.
            var address = IPAddress.Parse(ipAddress);
            var subnetParts = subnetMask.Split('/');
            var subnetAddress = IPAddress.Parse(subnetParts[0]);
            var cidr = Convert.ToInt32(subnetParts[1]);

            var addressBytes = address.GetAddressBytes();
            var subnetBytes = subnetAddress.GetAddressBytes();

            if (addressBytes.Length != subnetBytes.Length)
                throw new ArgumentException("Length of IP address and subnet mask do not match.");

            // Whole bytes are compared first, then the leftover high bits. For prefix length 26,
            // byteCount is 3 and bitCount is 2, so three bytes must match and the fourth is masked
            // with 255 << 6, which the byte cast cuts to 192.
            var byteCount = cidr / 8;
            var bitCount = cidr % 8;
            bool doesNotMatch;

            for (int i = 0; i < byteCount; i++)
            {
                doesNotMatch = addressBytes[i] != subnetBytes[i];

                if (doesNotMatch)
                    return false;
            }

            if (bitCount > 0)
            {
                var mask = (byte)((byte)255 << (8 - bitCount));

                // With mask 192, address byte 40 (40 & 192 = 0) matches network byte 0, while 77
                // (77 & 192 = 64) does not. A prefix of 32 on IPv4 leaves bitCount 0, so no byte
                // past the end is read, and a larger prefix ends in the catch.
                doesNotMatch = (addressBytes[byteCount] & mask) != (subnetBytes[byteCount] & mask);
                if (doesNotMatch)
                    return false;
            }

            result = true;
        }
        catch
        {
        }
        return result;
    }

    /// <summary>
    /// Downloads the whole response as text; any network or read failure returns an empty string,
    /// which GetGeographicLocation treats as no data.
    /// </summary>
    private string ReadUrl(string url)
    {
        try
        {
            using var webCLient = new WebClient();
            using var stream = webCLient.OpenRead(url);
            using var streamReader = new StreamReader(stream);
            return streamReader.ReadToEnd();
        }
        catch (Exception)
        {
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the geographic location given an IP address and api key.
    /// ServiceUrl should be https://api.ipstack.com
    /// </summary>
    /// <param name="serviceUrl"></param>
    /// <param name="ipAddress"></param>
    /// <param name="apiKey"></param>
    /// <param name="json"></param>
    /// <returns></returns>
    public string GetGeographicLocation(string serviceUrl, string ipAddress, string apiKey, out string json)
    {
        string countryCode = string.Empty;
        json = string.Empty;
        if (!Utils.IsNullOrEmpty(serviceUrl) && !Utils.IsNullOrEmpty(ipAddress))
        {
            try
            {
                // The request URL is the service URL, then '/', the IP address, and an access_key
                // query parameter holding apiKey.
                var accessKey  = $"{serviceUrl}/{ipAddress}?access_key={apiKey}";
                json = ReadUrl(accessKey);
                // json keeps the raw response for the caller even when parsing fails or success is
                // false, so it can be inspected.
                if (!Utils.IsNullOrEmpty(json))
                {
                    var jsonNode = JsonNode.Parse(json);
                    // The response must carry a true 'success' field; a missing or non-boolean
                    // field throws, is caught, and leaves the country code empty.
                    if (jsonNode != null && (bool)jsonNode["success"])
                    {
                        // The country_code node is returned in its string form; an empty result
                        // means the lookup failed or was skipped because serviceUrl or ipAddress
                        // was empty.
                        countryCode = jsonNode["country_code"].ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        return countryCode;
    }

    private enum HardwareStatus
    {
        Code0,
        Code1,
        Code2,
        Code3,
        Code4,
        Code5,
        Code6,
    }
}
