using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Management;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace QlmLicenseLib
{
  #region QlmHardware Class
  /// <summary>
  /// This class implements methods to the retrieve information about the hardware system being used.
  /// </summary>
  [ComVisible(true), ProgId("Bratelor.QlmHardware"), Guid("81E3115F-9F8C-47C8-9AB6-2DA6F317CF01")]
  [Serializable]
  public partial class QlmHardware : IQlmHardware
  {
    const string WQL_ROOT_CIMV2 = @"root\CIMV2";
    const string WQL_SELECT_COMPUTER_SYSTEM = "SELECT * FROM Win32_ComputerSystem";
    const string WQL_SELECT_OPERATING_SYSTEM = "SELECT * FROM Win32_OperatingSystem";
    const string WQL_MANUFACTURER = "Manufacturer";
    const string WQL_MICROSOFT = "microsoft";
    const string WQL_VMWARE = "vmware";
    const string WQL_MODEL = "Model";
    const string WQL_VIRTUALBOX = "virtualbox";
    const string WQL_SELECT_PROCESSOR = "Select * FROM WIN32_Processor";
    const string WQL_PROCESSOR_ID = "ProcessorId";
    const string WQL_LOGICAL_DISK = "Win32_LogicalDisk";
    const string WQL_COMPUTER_SYSTEM_PRODUCT = "ComputerSystemProduct ";
    const string WQL_NAME = "Name";
    const string WQL_VOLUME_SERIAL_NUMBER = "VolumeSerialNumber";
    const string WQL_MAC_ADDRESS = "MACAddress";
    const string WQL_SELECT_BIOS = "Select * FROM Win32_BIOS";
    const string WQL_SERIAL_NUMBER = "SerialNumber";
    const string WQL_SELECT_BASEBOARD = "Select * FROM Win32_Baseboard";
    /// <summary>
    /// Only adapters with a connection status are returned. Adapters without one are left out,
    /// which affects which MAC comes first.
    /// </summary>
    const string WQL_SELECT_NETWORK_ADAPTER = "select * from Win32_NetworkAdapter where NetConnectionStatus <> null";

    /// <summary>
    /// The binding values are bit flags meant to be combined with OR, for example 8 | 16 = 24 to
    /// select the motherboard serial and the BIOS UUID. Value 32 is not used by this class.
    /// </summary>
    const int BINDING_MACHINE_NAME = 1;
    const int BINDING_MAC_ADDRESS = 2;
    const int BINDING_DISK_SERIAL_NUMBER = 4;
    const int BINDING_MOTHERBOARD_SERIAL_NUMBER = 8;
    const int BINDING_BIOS_UUID = 16;
    const int BINDING_SYSTEM_ENCLOSURE_SERIAL_NUMBER = 64;
    const int BINDING_BIOS_SERIAL_NUMBER = 128;
    const int BINDING_COMPUTER_SYSTEM_SERIAL_NUMBER = 256;
    const int BINDING_DOCKER_CONTAINER = 512;

    private List<string> exceptionsUniqueSystemIdentifiers;
    private string exceptionsUniqueSystemIdentifiersCsv;

    /// <summary>
    /// Placeholders that firmware writes in place of a real serial. Entries in this list are
    /// compared with StartsWith against lower-case text.
    /// </summary>
    private List<string> invalidUniqueSystemIdentifiersStartsWith1 = new List<string>() { "base", "none", "not", "invalid", "to be filled", "type2", "default", "tobefilled" };
    private List<string> invalidUniqueSystemIdentifiersContains1 = new List<string>() { "12345678", "XXXXXXXX", "NULL" };
    private List<string> invalidUniqueSystemIdentifiersExactMatch1 = new List<string>();

    /// <summary>
    /// Used only by IsValidIdentifier2, on top of every IsValidIdentifier1 rule.
    /// </summary>
    private List<string> invalidUniqueSystemIdentifiersStartsWith2 = new List<string>() { "n/a", "oemchassisserialnumber", "00000000", "xxxxxxxx" };
    private List<string> invalidUniqueSystemIdentifiersContains2 = new List<string>() { "xxxxxxxx", "null", "defaultstring" };
    private List<string> invalidUniqueSystemIdentifiersExactMatch2 = new List<string>() { "oem", "chassisserialnumber", "serial#", "0" };

    public QlmHardware()
		{

		}

		#region RunningOnVM

		/// <summary>
		/// Test if the process is running on a virtual machine (VM).
		/// </summary>
		/// <returns>Returns true if processing is running on a VM otherwsie it returns false</returns>
		public bool RunningOnVM()
		{
			bool returnValue = false;

			if (OperatingSystem.IsWindows() == false)
			{
				return false;
			}

			try
			{
				//test to see id process is running on VMWare
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
				foreach (ManagementObject share in searcher.Get())
				{
					// ToLower is safe here because GetWMIObjectValueStr never returns null.
					string manufacturer = GetWMIObjectValueStr(share, WQL_MANUFACTURER).ToLower();
					string model = GetWMIObjectValueStr(share, WQL_MODEL).ToLower();

					// Hyper-V reports a Microsoft manufacturer together with a model containing
					// "virtual". The manufacturer check alone is not enough, because physical
					// Microsoft hardware also reports that manufacturer.
					if ((!string.IsNullOrEmpty(manufacturer)) && (manufacturer.Contains(WQL_MICROSOFT)) && (model.Contains("virtual")))
					{
						returnValue = true;
						break;
					}

					if ((!string.IsNullOrEmpty(manufacturer)) && (manufacturer.Contains(WQL_VMWARE)))
					{
						returnValue = true;
						break;
					}

					if ((!string.IsNullOrEmpty(model)) && (model.Contains(WQL_VIRTUALBOX)))
					{
						returnValue = true;
						break;
					}

					// KVM hypervisor
					if (!string.IsNullOrEmpty(manufacturer) && !string.IsNullOrEmpty(model))
						if (manufacturer == "red hat" && model == "kvm")
						{
							returnValue = true;
							break;
						}
				}
			}
			catch { }
			return returnValue;

		}

		#endregion

		#region RunningOnVMWare

		/// <summary>
		/// Tests if the process is running on a VMWare virtual machine (VM).
		/// </summary>
		/// <returns>Returns true if processing is running on a VM otherwsie it returns false</returns>
		public bool RunningOnVMWare()
		{
			bool returnValue = false;

			if (OperatingSystem.IsWindows() == false)
			{
				return false;
			}

			try
			{
				//test to see id process is running on VMWare
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
				foreach (ManagementObject share in searcher.Get())
				{
					string manufacturer = GetWMIObjectValueStr(share, WQL_MANUFACTURER).ToLower();

					if (manufacturer.Contains(WQL_VMWARE))
					{
						returnValue = true;
						break;
					}
				}
			}
			catch { }
			return returnValue;

		}

		#endregion

		#region RunningOnHyperV

		/// <summary>
		/// Test if the process is running on a HyperV virtual machine (VM).
		/// </summary>
		/// <returns>Returns true if processing is running on a VM otherwsie it returns false</returns>
		public bool RunningOnHyperV()
		{
			bool returnValue = false;

			if (OperatingSystem.IsWindows() == false)
			{
				return false;
			}

			try
			{
				//test to see id process is running hyperv
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
				foreach (ManagementObject share in searcher.Get())
				{
					string manufacturer = GetWMIObjectValueStr(share, WQL_MANUFACTURER).ToLower();
					string model = GetWMIObjectValueStr(share, WQL_MODEL).ToLower();

					if ((!string.IsNullOrEmpty(manufacturer)) && (manufacturer.Contains(WQL_MICROSOFT)) && (model.Contains("virtual")))
					{
						returnValue = true;
						break;
					}
				}
			}
			catch { }

			return returnValue;

		}

		#endregion

		#region RunningOnVirtualBox

		/// <summary>
		/// Tests if the process is running on a Virtual Box virtual machine (VM).
		/// </summary>
		/// <returns>Returns true if processing is running on a VM otherwsie it returns false</returns>
		public bool RunningOnVirtualBox()
		{
			bool returnValue = false;

			if (OperatingSystem.IsWindows() == false)
			{
				return false;
			}

			try
			{
				// test to see if process is running in on Virtual Box
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
				foreach (ManagementObject share in searcher.Get())
				{
					string model = GetWMIObjectValueStr(share, WQL_MODEL).ToLower();

					if ((!string.IsNullOrEmpty(model)) && (model.Contains(WQL_VIRTUALBOX)))
					{
						returnValue = true;
						break;
					}
				}
			}
			catch { }

			return returnValue;

		}

		#endregion

		#region RunningOnKVM

		/// <summary>
		/// Tests if the process is running on a KVM virtual machine (VM).
		/// </summary>
		/// <returns>Returns true if processing is running on a VM otherwsie it returns false</returns>
		public bool RunningOnKVM()
		{
			bool returnValue = false;

			if (OperatingSystem.IsWindows() == false)
			{
				return false;
			}

			try
			{
				// test to see if process is running on KVM
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_COMPUTER_SYSTEM);
				foreach (ManagementObject share in searcher.Get())
				{
					string manufacturer = GetWMIObjectValueStr(share, WQL_MANUFACTURER).ToLower();
					string model = GetWMIObjectValueStr(share, WQL_MODEL).ToLower();

					// KVM hypervisor
					if (!string.IsNullOrEmpty(manufacturer) && !string.IsNullOrEmpty(model))
						if (manufacturer == "red hat" && model == "kvm")
						{
							returnValue = true;
							break;
						}
				}
			}
			catch { }

			return returnValue;

		}

		#endregion

		#region RunningOnTerminalServer

		/// <summary>
		/// Test if the process is running on a machine that is part of Remote Desktop Services that 
		/// was previously named Terminal Service.
		/// </summary>
		/// <returns>Returns True if running on a machine that is part of Remote Desktop Services that was previously 
		/// named Terminal Service.</returns>
		public bool RunningOnTerminalServer()
		{
			bool returnValue = false;

			try
			{
				returnValue = IsTerminalServer.IsRunningOnTerminalServer();
			}
			catch { }
			return returnValue;

		}

		#endregion

		#region GetLoggedInUser

		/// <summary>
		/// This function returns the login of the user currently logged in to the
		/// computer.
		/// </summary>
		/// <param name="errorMessage">Error Message if call fails.</param>
		/// <returns>Returns a user login.</returns>
		public string GetLoggedInUser(out string errorMessage)
		{
			errorMessage = string.Empty;

			string loggedInUser = string.Empty;

			if (OperatingSystem.IsWindows() == false)
			{
				return string.Empty;
			}

			using WindowsIdentity identity = WindowsIdentity.GetCurrent();
			WindowsPrincipal principal = new WindowsPrincipal(identity);

			if (principal != null)
			{
				loggedInUser = principal.Identity.Name;
			}

			if (string.IsNullOrEmpty(loggedInUser))
			{
				errorMessage = Resources.GetLoggedInUser_Error;
			}

			return loggedInUser;
		}

		#endregion

		#region GetTerminalServerUniqueIdentifier

		/// <summary>
		/// If process is running under Remote Desktop Services that was previoiusly named Terminal Service then this function returns a unique
		/// session id that distinguishes the remote user, otherwise it returns empty string.
		/// </summary>
		/// <returns>Unique session id for Remote Desktop Services that was previoiusly named Terminal Service session otherwise it returns empty string.</returns>
		public string GetTerminalServerUniqueIdentifier()
		{
			string terminalServerUnqiueIdentifier = string.Empty;

			if (IsTerminalServer.IsRunningOnTerminalServer())
			{
				int sessionID = IsTerminalServer.GetTerminalServerSessionID();
				string clientName = IsTerminalServer.GetTerminalServerClientNameWTSAPI();
				string firstPartyAppId = string.Empty;

				if (OperatingSystem.IsWindows())
				{
					WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
					firstPartyAppId = principal.Identity.Name;
				}

				terminalServerUnqiueIdentifier = sessionID.ToString() + "_" + clientName + "_" + firstPartyAppId;
			}
			return terminalServerUnqiueIdentifier;
		}


		#endregion

		#region GetFirstCPUID_Obsolete

		/// <summary>
		/// This function returns the ID of the first cpu available on the system.
		/// Returns empty string if function fails to retrieve the cpu ID.
		/// </summary>
		/// <returns>Returns the ID of the first CPU that is available on the system. Returns empty string if cpu ID retrieval fails.</returns>
		public string GetFirstCPUID_Obsolete()
		{
			string cpuSerialNumber = "";

			if (OperatingSystem.IsWindows() == false)
			{
				return string.Empty;
			}

			try
			{
				ManagementObjectSearcher processorSerachher = new ManagementObjectSearcher(WQL_SELECT_PROCESSOR);
				ManagementObjectCollection processorCollection = processorSerachher.Get();

				foreach (ManagementObject obj in processorCollection)
				{
					cpuSerialNumber = GetWMIObjectValueStr(obj, WQL_PROCESSOR_ID);
					if (!string.IsNullOrEmpty(cpuSerialNumber))
						return cpuSerialNumber;
				}
			}
			catch { }
			return string.Empty;
		}

		#endregion

		#region GetCPUIDs_Obsolete

		/// <summary>
		/// This function returns the IDs of the CPUs available on the system on a computer.
		/// If more than CPU, each ID is seperated by a ";"
		/// Returns empty string if function fails to retrieve the cpu ID.
		/// </summary>
		/// <returns>Returns the IDs of the CPUs available on the system. Returns an empty string if function fails to retrieve the CPU IDs.</returns>
		public string GetCPUIDs_Obsolete()
		{
			string cpuSerialNumber = "";

			if (OperatingSystem.IsWindows() == false)
			{
				return string.Empty;
			}

			try
			{
				ManagementObjectSearcher processorSerachher = new ManagementObjectSearcher(WQL_SELECT_PROCESSOR);
				ManagementObjectCollection processorCollection = processorSerachher.Get();

				foreach (ManagementObject obj in processorCollection)
				{
					string serialNumber = GetWMIObjectValueStr(obj, WQL_PROCESSOR_ID);
					if (!string.IsNullOrEmpty(serialNumber))
					{
						if (!string.IsNullOrEmpty(cpuSerialNumber))
							cpuSerialNumber += ";";
						cpuSerialNumber += serialNumber;
					}
				}
			}
			catch { }
			return cpuSerialNumber;

		}

		#endregion

		#region GetFirstVolumeSerialNumber

		/// <summary>
		/// This function returns the disk serial number of the first disk  available on the system.
		/// The function begins looking at drive C and may not alphabetically.
		/// </summary>
		/// <returns>Returns the serial number of the first disk available on the system. Returns an empty string if function fails to retrieve the disk serial number.</returns>
		public string GetFirstVolumeSerialNumber()
		{
			if (OperatingSystem.IsWindows() == false)
			{
				return string.Empty;
			}

			try
			{
				// Only gets Type 0=Fixed - 1=Removeable - 3=Local Disk - Type 5 = CD
				ManagementScope scope = new ManagementScope("\\\\localhost\\ROOT\\CIMV2");
				ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_LogicalDisk Where DriveType = 0 or DriveType = 1 or DriveType = 3 Or DriveType = 5");

				ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
				ManagementObjectCollection collection = searcher.Get();
				foreach (ManagementObject o in collection)
				{
					try
					{
						string driveName = GetWMIObjectValueStr(o, WQL_NAME);
						if (!string.IsNullOrEmpty(driveName))
						{
							string serialNumber = GetWMIObjectValueStr(o, WQL_VOLUME_SERIAL_NUMBER);
							if (!string.IsNullOrEmpty(serialNumber))
							{
								return serialNumber.Trim();
							}
						}
					}
					catch { }
				}
			}
			catch { }
			return string.Empty;
		}

		#endregion

		#region GetFirstLogicalDiskVolumeSerialNumber_Obsolete

		/// <summary>
		/// Retrieves the serial number of the first available logical disk on the system.
		/// </summary>
		/// <returns>Returns the serial number of the first logical disk on the system. 
		/// Returns an empty string if function fails to retrieve a serial number.</returns>
		private string GetFirstLogicalDiskVolumeSerialNumber_Obsolete()
		{
			if (OperatingSystem.IsWindows() == false)
			{
				return string.Empty;
			}

			try
			{
				ManagementClass diskClass = new ManagementClass(WQL_LOGICAL_DISK);
				ManagementObjectCollection disks = diskClass.GetInstances();
				string driveName = string.Empty;

				foreach (ManagementObject o in disks)
				{
					driveName = GetWMIObjectValueStr(o, WQL_NAME);
					if (!string.IsNullOrEmpty(driveName))
					{
						string serialNumber = GetWMIObjectValueStr(o, WQL_VOLUME_SERIAL_NUMBER);
						if (!string.IsNullOrEmpty(serialNumber))
						{
							return serialNumber;
						}
					}
				}
			}
			catch { }
			return string.Empty;
		}

		#endregion

		#region GetVolumeSerialNumber

		/// <summary>
		/// Retrieves the serial number of the specified disk volume name.
		/// </summary>
		/// <param name="volumeName">The name of the disk volume such as, C:</param>
		/// <returns>Returns the serial number of the disk volume specified. Empty string if the function fails to retrieve a serial number.</returns>
		public string GetVolumeSerialNumber(string volumeName)
		{
			if (OperatingSystem.IsWindows() == false)
			{
				return string.Empty;
			}

			try
			{
				ManagementClass diskClass = new ManagementClass(WQL_LOGICAL_DISK);
				ManagementObjectCollection disks = diskClass.GetInstances();
				string driveName = string.Empty;

				foreach (ManagementObject o in disks)
				{
					driveName = GetWMIObjectValueStr(o, WQL_NAME);

					// Drive names are compared ignoring case, so "c:" matches "C:". When no drive
					// matches, or the matching drive has no serial, the result is an empty string.
					if (string.Compare(driveName, volumeName, true) == 0)
					{
						return GetWMIObjectValueStr(o, WQL_VOLUME_SERIAL_NUMBER);

					}
				}
			}
			catch { }
			return string.Empty;
		}

		#endregion

		#region GetSMBiosUUID

		/// <summary>
		/// Retrieves the SMBios UUID from WIM.
		/// </summary>
		/// <returns>Returns the SMBios UUID number if successful. Empty string if request fails.</returns>
		public string GetSMBiosUUID()
		{
			string dt = string.Empty;

			string serverName = "localhost";

			if (OperatingSystem.IsWindows() == false)
			{
				return "";
			}

			try
			{
				ManagementScope scope;
				ConnectionOptions options;

				options = null;
				scope = new ManagementScope(string.Format(@"\\{0}\root\CIMV2", serverName), options);



				scope.Connect();
				ObjectQuery query = new ObjectQuery("SELECT UUID FROM Win32_ComputerSystemProduct");
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
				foreach (ManagementObject wmiObject in searcher.Get())
				{
					// If several rows come back, the last one wins. A failure leaves dt empty, and
					// Trim on an empty string returns an empty string.
					dt = wmiObject["UUID"].ToString();
				}
			}
			catch
			{
			}

			return dt.Trim();
		}

		#endregion

		#region GetFirstMACAddress

		/// <summary>
		/// This function returns the mac address of the first network card found.
		/// </summary>
		/// <returns>Returns the mac address of the first network interface on the system.</returns>
		public string GetFirstMACAddress()
		{
			string macAddress = GetFirstMACAddress(false); // store the colon (:) as delimeter
			return macAddress;
		}

		#endregion

		#region GetFirstMACAddress

		/// <summary>
		/// This function returns the MAC address of the first network card found in the system.
		/// </summary>
		/// <param name="stripSeparator">
		/// Gets a value that indicates whether to strip the separator "-" or ":" from the MAC address that are typically used to 
		/// seperate the octets of the MAC address.
		/// </param>
		/// <returns>Return the first MAC found.</returns>
		public string GetFirstMACAddress(bool stripSeparator)
		{
			string macAddress = string.Empty;

			if (OperatingSystem.IsWindows() == false)
			{
				return string.Empty;
			}

			try
			{
				Queue wqlResult = GetOperationalNetworkAdapters();
				IEnumerator en = wqlResult.GetEnumerator();
				en.Reset();

				// Get the first MAC address that we see.
				string[] strippedSeparators = { ":", "-" };
				while (en.MoveNext())
				{
					ManagementObject mo = (ManagementObject)en.Current;
					try
					{
						macAddress = GetWMIObjectValueStr(mo, WQL_MAC_ADDRESS);
						if (!string.IsNullOrEmpty(macAddress))
						{
							if (stripSeparator)
							{
								macAddress = StringUtilsStripSpty(macAddress, strippedSeparators);
							}
							return (macAddress);
						}
					}
					catch { }

				}
			}
			catch { }
			return string.Empty;
		}

		private string StringUtilsStripSpty(string s, string[] x)
		{
			try
			{
				foreach (string i in x)
				{
					s = s.Replace(i, "");
				}
			}
			catch { }
			return s;

		}


		#endregion

		#region GetMACAddresses

		/// <summary>
		/// This function returns the mac addresses (if more than one exists) of the network adapters installed on the system.
		/// If more than 1 mac address is returned each address is seperated by ";"
		/// </summary>
		/// <returns>
		/// Returns the mac addresses (if more than one exists) of the network adapters installed on the system.
		/// </returns>
		public string GetMACAddresses()
		{
			if (OperatingSystem.IsWindows() == false)
			{
				return string.Empty;
			}

			string macAddresses = GetMACAddresses(false);

			return macAddresses;

		}

		#endregion

		#region GetMACAddresses

		/// <summary>
		/// This function returns the mac addresses (if more than one exists) of the network adapters installed on the system.
		/// </summary>
		/// <param name="stripSeparator">
		/// Gets a value that indicates whether to strip the separator "-" or ":" from the MAC address that are typically used to 
		/// seperate the octets of the MAC address.
		/// </param>
		/// <returns>
		/// Returns the mac addresses (if more than one exists) of the network adapters installed on the system.
		/// If mores than 1 MAC address is found they are seperated by the character ;
		/// </returns>
		public string GetMACAddresses(bool stripSeparator)
		{
			string macAddresses = string.Empty;

			if (OperatingSystem.IsWindows() == false)
			{
				return string.Empty;
			}

			try
			{
				Queue wqlResult = GetOperationalNetworkAdapters();
				IEnumerator en = wqlResult.GetEnumerator();
				en.Reset();

				string[] strippedSeparators = { ":", "-" };
				while (en.MoveNext())
				{
					ManagementObject mo = (ManagementObject)en.Current;
					try
					{
						string macAddress = GetWMIObjectValueStr(mo, WQL_MAC_ADDRESS);
						if (!string.IsNullOrEmpty(macAddress))
						{
							// The ";" separator is added before every address except the first, so
							// two adapters give "aa;bb" with no trailing separator.
							if (!string.IsNullOrEmpty(macAddresses))
								macAddresses += ";";
							if (stripSeparator)
							{
								macAddress = StringUtilsStripSpty(macAddress, strippedSeparators);
							}
							macAddresses += macAddress;
						}
					}
					catch { }

				}
			}
			catch { }
			return macAddresses;

		}
		#endregion

		#region GetBiosUuid

		/// <summary>
		/// This function returns the BIOS serial number which is a unique string that is stored in the
		/// BIOS chip. Thus the value is persistent even after the format of hard
		/// drives.
		/// </summary>
		/// <returns>Returns the BIOS serial number, which is a unique string stored in the BIOS chip.
		/// Returns an empty string if the function fails to retrieve the BIOS serial number.
		/// </returns>
		public string GetBiosUuid()
		{
			string serialNumber = "";

			if (OperatingSystem.IsWindows() == false)
			{
				return string.Empty;
			}

			try
			{
				ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(WQL_SELECT_BIOS);
				foreach (ManagementObject share in managementObjectSearcher.Get())
				{
					// This reads SerialNumber from Win32_BIOS, which is the same value
					// GetBIOSSerialNumberEx reads, except that spaces inside the value are kept
					// here.
					serialNumber = GetWMIObjectValueStr(share, WQL_SERIAL_NUMBER);
					if (!string.IsNullOrEmpty(serialNumber))
					{
						break;
					}
				}
			}
			catch { }

			return serialNumber.Trim();
		}

		#endregion

		#region GetMotherBoardSerialNumber

		/// <summary>
		/// Retrieves the motherboard serial number.
		/// </summary>
		/// <returns>Returns the motherboard serial number if it succeeds to retrieve (otherwise, returns empty string).</returns>
		public string GetMotherBoardSerialNumber()
		{
			string PC_Num = string.Empty;

			string returnValue = GetMotherBoardSerialNumberEx(out PC_Num);
			return returnValue;
	}


    /// <summary>
    /// Retrieves the serial number of the motherboard in the system.
    /// </summary>
    /// <param name="errorMessage">Error information if call fails.</param>
    /// <returns>Returns the motherboard serial number, otherwise, returns an empty string.</returns>
    public string GetMotherBoardSerialNumberEx(out string errorMessage)
    {
      string PC_Num = "";

      errorMessage = String.Empty;

      if (OperatingSystem.IsWindows() == false)
      {
        errorMessage = "GetMotherBoardSerialNumber: Unsupported operating system.";
        return string.Empty;
      }

      try
      {

        ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(WQL_SELECT_BASEBOARD);
        foreach (ManagementObject share in managementObjectSearcher.Get())
        {
          PC_Num = GetWMIObjectValueStr(share, WQL_SERIAL_NUMBER);
          if (!string.IsNullOrEmpty(PC_Num))
          {
            PC_Num = PC_Num.Trim();
            // Inner spaces are removed as well as outer ones. For example, " AB 12 " becomes
            // "AB12", so the same board gives the same value however it is padded.
            PC_Num = PC_Num.Replace(" ", string.Empty);
            break;
          }
        }
      }
      catch (Exception e)
      {
        errorMessage = e.Message;
      }

      return PC_Num;

    }

    #endregion

    #region GetSystemEnclosureSerialNumber

    /// <summary>
    /// Retrieves the serial number of the system enclosure.
    /// </summary>
    /// <returns>Returns the serial number of the system enclosure.</returns>
    public string GetSystemEnclosureSerialNumber()
    {
      string errorMessage;

      string returnValue = GetSystemEnclosureSerialNumberEx(out errorMessage);
      return returnValue;
    }

    /// <summary>
    /// Retrieves the serial number of the system enclosure.
    /// </summary>
    /// <param name="errorMessage">Error information if call fails.</param>
    /// <returns>Returns the serial number of the system enclosure.</returns>
    public string GetSystemEnclosureSerialNumberEx(out string errorMessage)
    {
      string PC_Num = "";

      errorMessage = String.Empty;

      if (OperatingSystem.IsWindows() == false)
      {
        errorMessage = "GetSystemEnclosureSerialNumberEx: operating system not sipported. ";
        return string.Empty;
      }

      try
      {

        ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("Select * FROM Win32_SystemEnclosure");
        foreach (ManagementObject share in managementObjectSearcher.Get())
        {
          PC_Num = GetWMIObjectValueStr(share, WQL_SERIAL_NUMBER);
          if (!string.IsNullOrEmpty(PC_Num))
          {
            PC_Num = PC_Num.Trim();
            PC_Num = PC_Num.Replace(" ", string.Empty);
            break;
          }
        }
      }
      catch (Exception e)
      {
        errorMessage = e.Message;
      }

      return PC_Num;

    }


    #endregion
    #region GetBIOSSerialNumber

    /// <summary>
    /// Retrieves the serial number of the BIOS.
    /// </summary>
    /// <returns>Returns the serial number of the BIOS.</returns>
    public string GetBIOSSerialNumber()
    {
      string returnValue = GetBIOSSerialNumberEx(out String errorMessage);
      return returnValue;
    }

    /// <summary>
    /// Retrieves the serial number of the BIOS.
    /// </summary>
    /// <param name="errorMessage">Error information if call fails.</param>
    /// <returns>Returns the serial number of the BIOS.</returns>
    public string GetBIOSSerialNumberEx(out string errorMessage)
    {
      string serialNumber = "";

      errorMessage = string.Empty;

      if (OperatingSystem.IsWindows() == false)
      {
        errorMessage = "GetBIOSSerialNumberEx: operating system not supported. ";
        return string.Empty;
      }

      try
      {
        ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(WQL_SELECT_BIOS);
        foreach (ManagementObject share in managementObjectSearcher.Get())
        {
          serialNumber = GetWMIObjectValueStr(share, WQL_SERIAL_NUMBER);
          if (!string.IsNullOrEmpty(serialNumber))
          {
            serialNumber = serialNumber.Trim();
            serialNumber = serialNumber.Replace(" ", string.Empty);
            break;
          }
        }
      }
      catch (Exception e)
      {
        errorMessage = e.Message;
      }


      return serialNumber;

    }
    #endregion
    #region GetComputerSystemSerialNumber

    /// <summary>
    /// Retrieves the serial number of the computer system.
    /// </summary>
    /// <returns>Returns the serial number of the computer system.</returns>
    public string GetComputerSystemSerialNumber()
    {
      string returnValue = GetComputerSystemSerialNumberEx(out string errorMessage);
      return returnValue;
    }
    /// <summary>
    /// Retrieves the serial number of the computer system.
    /// </summary>
    /// <param name="errorMessage">Error information if call fails.</param>
    /// <returns>Returns the serial number of the computer system.</returns>
    public string GetComputerSystemSerialNumberEx(out string errorMessage)
    {
      string serialNumber = "";

      errorMessage = string.Empty;

      if (OperatingSystem.IsWindows() == false)
      {
        errorMessage = "GetComputerSystemSerialNumberEx: operating system not supported. ";
        return string.Empty;
      }

      try
      {
        ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("Select * FROM Win32_ComputerSystemProduct");
        foreach (ManagementObject share in managementObjectSearcher.Get())
        {
          // IdentifyingNumber is the serial property of Win32_ComputerSystemProduct.
          serialNumber = GetWMIObjectValueStr(share, "IdentifyingNumber");
          if (!string.IsNullOrEmpty(serialNumber))
          {
            serialNumber = serialNumber.Trim();
            serialNumber = serialNumber.Replace(" ", string.Empty);
            break;
          }
        }
      }
      catch (Exception e)
      {
        errorMessage = e.Message;
      }

      return serialNumber;

    }
    #endregion

    #region GetActiveDirectoryComputerDomain

    /// <summary>
    /// Retrieves the name of the Active Directory domain to which the local computer is joined.
    /// </summary>
    /// <param name="errorMessage">The error message.</param>
    /// <returns>Returns the name of the Active Directory domain to which the local computer is joined.</returns>
    public string GetActiveDirectoryComputerDomain(out string errorMessage)
    {
      errorMessage = string.Empty;

      string returnValue = string.Empty;


      if (OperatingSystem.IsWindows() == false)
      {
        return string.Empty;
      }

      try
      {
        Domain domain = Domain.GetComputerDomain();
        if (domain != null)
        {
          returnValue = domain.Name;
        }
      }
      catch (Exception exception)
      {
        errorMessage = exception.Message;
      }

      return returnValue;
    }

    #endregion

    #region GetActiveDirectoryAppDomain

    /// <summary>
    /// Retrieves the name of the Active Directory domain to which the current application is joined.
    /// </summary>
    /// <param name="errorMessage">The error message.</param>
    /// <returns>Returns the name of the Active Directory domain to which the current application is joined.</returns>
    public string GetActiveDirectoryAppDomain(out string errorMessage)
    {
      errorMessage = string.Empty;



      if (OperatingSystem.IsWindows() == false)
      {
        return string.Empty;
      }

      try
      {
        Domain domain = Domain.GetCurrentDomain();
        if (domain != null)
        {
          return domain.Name;

        }
      }
      catch (Exception exception)
      {
        errorMessage = exception.Message;
      }

      return string.Empty;

    }

    #endregion

    #region GetMachineName

    /// <summary>
    /// Gets the NetBIOS name of this local computer.
    /// </summary>
    /// <returns>Returns the NetBIOS name of this local computer.</returns>
    public string GetMachineName()
    {
      string machineName = Environment.MachineName;
      return machineName;
    }

    #endregion

    #region Is64BitWindows

    /// <summary>
    /// This function returns True if running on a Window 64bit OS otherwise it returns False.
    /// </summary>
    /// <returns>Returns True if running on Window 64bit OS otherwise it returns False.</returns>
    private static bool Is64BitWindows()
    {
      bool returnValue = Environment.Is64BitOperatingSystem;
      return returnValue;
    }

    #endregion

    #region GetOperatingSystem

    [SupportedOSPlatform("windows")]
    public string GetOperatingSystem()
    {
      string operatingSystem = "";

      // The 64-bit flag is read before the OS check because the registry fallback uses it to
      // choose between the 64-bit view and the default view.
      bool isWindows64 = Is64BitWindows();

      if (OperatingSystem.IsWindows() == false)
      {
        return string.Empty;
      }

      // Approach #1 - use WQL to get the operating system
      try
      {
        ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(WQL_ROOT_CIMV2, WQL_SELECT_OPERATING_SYSTEM);

        foreach (ManagementObject share in managementObjectSearcher.Get())
        {
          operatingSystem = GetWMIObjectValueStr(share, "Caption");
          if (!string.IsNullOrEmpty(operatingSystem))
          {
            break;
          }
        }

      }
      catch { }

      // The registry is read only when WMI gave no caption.
      if (string.IsNullOrEmpty(operatingSystem))
      {
        // Approach #2 - use registry to determine the operating system
        try
        {
          if (isWindows64)
          {
            operatingSystem = NativeRegistry.ReadValueFrom64BitView(RegHive.HKEY_LOCAL_MACHINE, @"Software\Microsoft\Windows NT\CurrentVersion", "productName");
          }

          if (string.IsNullOrEmpty(operatingSystem) && !isWindows64)
          {
            using RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion");
            operatingSystem = (string)regKey.GetValue("productName");
          }
        }
        catch { }
      }


      return operatingSystem;
    }

    #endregion

    #region GetServiceLogonInfo

    /// <summary>
    /// This function returns the Logon as name of the specified service. The function returns  StartName from Win32_Service
    /// WMI class.
    /// </summary>
    /// <param name="serviceName">Name of the service</param>
    /// <returns>Returns the user account that the system uses to run the service if succesful. Returns empty string if unsucessful.</returns>
    public string GetServiceLogonInfo(string serviceName)
    {
      if (OperatingSystem.IsWindows() == false)
      {
        // On operating systems other than Windows this returns null, while a lookup failure on
        // Windows returns an empty string.
        return null;
      }

      try
      {
        // Formulate a WMI Query string (SQL format) to get the service name and start name
        string escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
        SelectQuery wmiServiceQuery = new SelectQuery(string.Format("select name, startname from Win32_Service where name = '{0}'", escapedServiceName));

        // Execute the query
        using (ManagementObjectSearcher wmiServicesSearcher = new ManagementObjectSearcher(wmiServiceQuery))
        {
          foreach (ManagementObject wmiService in wmiServicesSearcher.Get())
          {
            return wmiService["startname"].ToString();
          }
        }
      }
      catch { }
      return string.Empty;
    }

    #endregion

    #region GetUSBSerialNumber

    /// <summary>
    /// Returns the serial number of the USB Stick. This function does not take path into computation.
    /// To specify a path, use GetUSBSerialNumber(string path) which this function calls.
    /// </summary>
    /// <returns>Returns the serial number of the USB Stick.</returns>
    public string GetUSBSerialNumber()
    {
      // The drive is taken from the calling assembly's location. This means the result describes
      // the stick the caller is running from.
      Assembly assemb = Assembly.GetCallingAssembly();
      string dir = Path.GetDirectoryName(assemb.Location);

      string serialNumber = GetUSBSerialNumber(dir);
      return serialNumber;
    }

    /// <summary>
    /// Gets the USB Stick's serial number.
    /// </summary>
    /// <param name="path">Used to find the USB Serial in a located with the specified path/drive.</param>
    /// <returns>Returns sthe USB Stick's serial number</returns>
    public string GetUSBSerialNumber(string path)
    {
      if (OperatingSystem.IsWindows() == false)
      {
        // On operating systems other than Windows this returns null, while a miss on Windows
        // returns an empty string.
        return null;
      }

      try
      {
        string driveLetter = Path.GetPathRoot(path);


        ManagementObjectSearcher q1 =
            new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'");
        foreach (ManagementObject queryObj in q1.Get())
        {
          ManagementObject mo = new ManagementObject("Win32_PhysicalMedia.Tag='" + queryObj["DeviceID"] + "'");
          string driveInformation = ReadPhysicalDriveInformation(queryObj);

          // Only the first character of each value is compared, ignoring case. For example, "E:"
          // matches the path root "e:\".
          if (string.Compare(driveInformation, 0, driveLetter, 0, 1, true) == 0)
          {
            string serialNumber = mo[WQL_SERIAL_NUMBER].ToString();

            return serialNumber;
          }
        }
      }
      catch { }

      return String.Empty;
    }

    /// <summary>
    /// This function returns the drive letter of the logical disk on a physical drive
    /// </summary>
    /// <param name="objPhysical">Drive</param>
    /// <returns>Returns physical drive info</returns>
    [SupportedOSPlatform("windows")]
    private string ReadPhysicalDriveInformation(ManagementObject objPhysical)
    {
      try
      {
        // This walks from disk to partition to logical disk and returns the name of the first
        // logical disk found, such as "E:".
        string strDeviceQuery = "Associators of {Win32_DiskDrive.DeviceID='" + objPhysical.Properties["DeviceID"].Value.ToString() + "'}where AssocClass=Win32_DiskDriveToDiskPartition";
        ManagementObjectSearcher objDeviceQuerySearcher = new ManagementObjectSearcher(strDeviceQuery);
        // An infinite timeout means each association query waits until WMI answers.
        objDeviceQuerySearcher.Options.Timeout = ManagementOptions.InfiniteTimeout;

        foreach (ManagementObject objDevice in objDeviceQuerySearcher.Get())
        {
          Console.WriteLine("DeviceID: {0}  BootPartition: {1}", objDevice.Properties["DeviceID"].Value.ToString(), objDevice.Properties["BootPartition"].Value.ToString());
          string strPartitionQuery =
              "Associators of {Win32_DiskPartition.DeviceID='" +
              objDevice.Properties["DeviceID"].Value.ToString() +
              "'} where AssocClass=Win32_LogicalDiskToPartition";
          ManagementObjectSearcher objPartitionQuerySearcher = new ManagementObjectSearcher(strPartitionQuery);
          objPartitionQuerySearcher.Options.Timeout = ManagementOptions.InfiniteTimeout;

          foreach (ManagementObject objPartition in objPartitionQuerySearcher.Get())
          {
            string driveLetter = objPartition.Properties[WQL_NAME].Value.ToString();
            return driveLetter;
          }
        }
      }
      catch { }
      return string.Empty;
    }

    #endregion

    #region GetOperationalNetworkAdapters

    /// <summary>
    /// Returns a collection of objects implementing the ManagementObject, specifically the operational network adapters.
    /// </summary>
    /// <returns>Returns a collection of objects implementing the ManagementObject, specifically the operational network adapters.</returns>
    [SupportedOSPlatform("windows")]
    private Queue GetOperationalNetworkAdapters()
    {
      // The adapters are copied into a Queue so callers can walk them in WMI order after the
      // searcher has been disposed. If the query fails, an empty queue is returned.
      Queue resultArr = new Queue();
      try
      {
        string wql = WQL_SELECT_NETWORK_ADAPTER;
        SelectQuery wqlQuery = new SelectQuery(wql);
        using (ManagementObjectSearcher wqlSearcher = new ManagementObjectSearcher(wqlQuery))
        {
          foreach (ManagementObject mngObject in wqlSearcher.Get())
          {
            resultArr.Enqueue(mngObject);
          }
        }
      }
      catch { }
      return resultArr;
    }

    #endregion

    #region GetWMIObjectValueBool

    /// <summary>
    /// Provides a generic parsing mechanism for boolean types returned from WMI
    /// </summary>
    /// <param name="wmiObject">ManagementObject</param>
    /// <param name="wmiPropertyName">Property name</param>
    /// <returns>Returns a boolean value read from the WMI object</returns>
    [SupportedOSPlatform("windows")]
    private bool GetWMIObjectValueBool(ManagementObject wmiObject, string wmiPropertyName)
    {
      // A missing property or one of another type yields false rather than an exception.
      bool returnValue = false;

      try
      {
        if (wmiObject != null)
        {
          object wmiObjectValue = wmiObject[wmiPropertyName];
          if (wmiObjectValue != null)
          {
            returnValue = (bool)wmiObjectValue;
          }
        }
      }
      catch { }
      return returnValue;

    }

    #endregion

    #region GetWMIObjectValueUInt32

    /// <summary>
    /// Provides a generic parsing mechanism for unsigned 32 bit integer types returned from WMI
    /// </summary>
    /// <param name="wmiObject">ManagementObject</param>
    /// <param name="wmiPropertyName">Property name</param>
    /// <returns>Returns a UInt32 read from the WMI object</returns>
    [SupportedOSPlatform("windows")]
    private uint GetWMIObjectValueUInt32(ManagementObject wmiObject, string wmiPropertyName)
    {
      // A property that is missing, null or not a boxed uint yields 0. Because 0 is returned on
      // failure, it cannot be told apart from a real value of 0.
      uint returnValue = 0;

      try
      {
        if (wmiObject != null)
        {
          object wmiObjectValue = wmiObject[wmiPropertyName];
          if (wmiObjectValue != null)
          {
            returnValue = (uint)wmiObjectValue;
          }
        }
      }
      catch { }
      return returnValue;
    }

    #endregion

    #region GetWMIObjectValueStr

    /// <summary>
    /// Provides a generic string parsing mechanism for string types returned from WMI
    /// </summary>
    /// <param name="wmiObject">ManagementObject</param>
    /// <param name="wmiPropertyName">Property name</param>
    /// <returns>Returns a string read from the WMI object</returns>
    [SupportedOSPlatform("windows")]
    private string GetWMIObjectValueStr(ManagementObject wmiObject, string wmiPropertyName)
    {
      // Always returns a non-null string: a missing property, a null value or a value that is not
      // a string all yield an empty string. Callers rely on this when they call ToLower or Trim on
      // the result without a null check.
      string returnValue = string.Empty;

      try
      {
        if (wmiObject != null)
        {
          object wmiObjectValue = wmiObject[wmiPropertyName];
          if (wmiObjectValue != null)
          {
            returnValue = (string)wmiObjectValue;
          }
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

    #endregion

    #region IsValidIdentifier1

    /// <summary>
    /// First-level filter for hardware identifiers. It rejects null or whitespace input, and
    /// anything of two characters or fewer after lowering and trimming. It also rejects values
    /// whose lowered form starts with a placeholder prefix such as "none" or "to be filled". Any
    /// value that matches a caller-supplied exception pattern is rejected too.
    /// </summary>
    public bool IsValidIdentifier1(string identifier)
    {
      try
      {
        if (String.IsNullOrWhiteSpace(identifier))
        {
          return false;
        }

        // From here on every comparison uses the lowered, trimmed copy. Patterns added through
        // UniqueSystemIdentifierExceptions are lowered for the same reason, so they are matched
        // against lower-case text.
        identifier = identifier.ToLowerInvariant().Trim();

        // A value of up to two characters is too short to tell machines apart. For example, " 0 "
        // trims to "0", length 1, and is rejected.
        if (identifier.Length <= 2)
        {
          return false;
        }

        foreach (string invalidSystemIdentifierStartsWith in invalidUniqueSystemIdentifiersStartsWith1)
        {
          if (identifier.StartsWith(invalidSystemIdentifierStartsWith))
          {
            return false;
          }
        }

        // These are substring checks, so a serial such as "AB12345678CD" is rejected because it
        // contains "12345678".
        foreach (string invalidSystemIdentifierContains in invalidUniqueSystemIdentifiersContains1)
        {
          if (identifier.Contains(invalidSystemIdentifierContains.ToLower()))
          {
            return false;
          }
        }

        // This list starts empty and nothing in this class adds to it, so this loop rejects
        // nothing unless entries are added to the list.
        foreach (string invalidSystemIdentifierExactMatch in invalidUniqueSystemIdentifiersExactMatch1)
        {
          if (String.Compare(invalidSystemIdentifierExactMatch, identifier, true) == 0) 
          {
            return false; 
          }
        }

      }
      catch { }

      // The regex exception check runs after the try block, so it still runs when an earlier check
      // threw. It uses the lowered, trimmed identifier.
      if (!MatchPattern(identifier))
      {
        return false; 
      }
      return true;
    }

    #endregion

    #region IsValidIdentifier2

    /// <summary>
    /// Stricter filter that the combined and Ex3 identifier paths use. A value must first pass
    /// every IsValidIdentifier1 rule, then a second set of prefix, substring and exact-match
    /// placeholders such as "n/a", "defaultstring" and "0".
    /// </summary>
    public bool IsValidIdentifier2(string identifier)
    {
      try
      {
        if (!IsValidIdentifier1(identifier))
        {
          return false;
        }

        // Here the checks run on the identifier exactly as the caller passed it, not on the
        // lowered and trimmed copy that IsValidIdentifier1 builds internally.
        foreach (string invalidSystemIdentifierStartsWith in invalidUniqueSystemIdentifiersStartsWith2)
        {
          if (identifier.StartsWith(invalidSystemIdentifierStartsWith))
          {
            return false; 
          }
        }

        foreach (string invalidSystemIdentifierContains in invalidUniqueSystemIdentifiersContains2)
        {
          if (identifier.Contains(invalidSystemIdentifierContains))
          {
            return false; 
          }
        }

        // Exact matches ignore case, so "OEM" and "oem" are both rejected.
        foreach (string invalidSystemIdentifierExactMatch in invalidUniqueSystemIdentifiersExactMatch2)
        {
          if (String.Compare(invalidSystemIdentifierExactMatch, identifier, StringComparison.OrdinalIgnoreCase) == 0) 
          {
            return false; 
          }
        }
      }
      catch { }
      return true;
    }

    #endregion

    #region MatchPattern

    /// <summary>
    /// Returns false as soon as any exception pattern matches, which makes the identifier invalid.
    /// When no patterns have been set, every identifier passes.
    /// </summary>
    private bool MatchPattern(string identifier)
    {
      try
      {
        if (exceptionsUniqueSystemIdentifiers != null)
        {
          // Each entry is used as a regular expression, not as a literal string. Characters such
          // as "." or "*" in the configured value therefore carry their regex meaning.
          foreach (string Pattern in exceptionsUniqueSystemIdentifiers)
            if (Regex.IsMatch(identifier, Pattern))
            {
              return false;
            }
        }
      }
      catch { }

      return true;
    }

    #endregion

    #region UniqueSystemIdentifierExceptions

    /// <summary>
    /// Retrieves or sets the unique system identifier exceptions.
    /// </summary>
    public string UniqueSystemIdentifierExceptions
    {
      get { return exceptionsUniqueSystemIdentifiersCsv; }
      // The value is a comma-separated list of regex patterns. For example, "^abc,xyz$" becomes
      // two patterns, "^abc" and "xyz$", both lowered. The raw string is kept so the getter
      // returns exactly what was set.
      set
      {
        exceptionsUniqueSystemIdentifiersCsv = value;
        // When the value is null or empty, the list built by an earlier set is kept. MatchPattern
        // keeps applying the previous patterns until a non-empty value replaces them.
        if (!string.IsNullOrEmpty(value))
        {
          var exceptionsUniqueSystemIdentifiersArr = value.Split(',');
          exceptionsUniqueSystemIdentifiers = new List<string>();
          foreach (var exception in exceptionsUniqueSystemIdentifiersArr)
          {
            exceptionsUniqueSystemIdentifiers.Add(exception.ToLowerInvariant());
          }
        }
      }
    }

    #endregion

    #region GetUniqueSystemIdentifier1

    /// <summary>
    /// Retrieves a value that uniquely identifies a system.
    /// </summary>
    /// <returns>Returns a value that uniquely identifies a system [Obsolete].</returns>
    public string GetUniqueSystemIdentifier1()
    {
      // The fixed order is Docker name, VM UUID, motherboard, enclosure, BIOS, computer system,
      // first volume, first MAC and machine name. All checks here use IsValidIdentifier1, and the
      // binding flags are not consulted.
      string Identifier = string.Empty;
      if (RunningInDockerContainer())
      {
        Identifier = GetMachineName();
        if (!string.IsNullOrEmpty(Identifier))
          return Identifier;
      }

      if (RunningOnVM())
      {
        Identifier = GetSMBiosUUID();
        if (IsValidIdentifier1(Identifier))
          return Identifier;
      }

      Identifier = GetMotherBoardSerialNumber();
      if (!IsValidIdentifier1(Identifier))
      {
        Identifier = GetSystemEnclosureSerialNumber();
      }
      else
      {
        return Identifier;
      }

      if (!IsValidIdentifier1(Identifier))
      {
        Identifier = GetBIOSSerialNumber();
      }
      else
      {
        return Identifier;
      }

      if (!IsValidIdentifier1(Identifier))
      {
        Identifier = GetComputerSystemSerialNumber();
      }
      else
      {
        return Identifier;
      }

      if (!IsValidIdentifier1(Identifier))
      {
        Identifier = GetFirstVolumeSerialNumber();
      }
      else
      {
            return Identifier;
      }

      if (!IsValidIdentifier1(Identifier))
      {
        Identifier = GetFirstMACAddress();
      }
      else
      {
          return Identifier.Trim();
      }

      // The machine name is taken without any check. The method returns whatever the last step
      // produced.
      if (!IsValidIdentifier1(Identifier))
      {
        Identifier = GetMachineName();
      }

      return Identifier.Trim();
    }

    #endregion

    #region GetUniqueCombinedSystemIdentifier

    /// <summary>
    /// Returns a unique system identifier that is a combination of system identifiers specified by the combinedLicenseBinding.
    /// </summary>
    /// <param name="licenseBinding">The license binding.</param>
    /// <returns> Returns a unique system identifier that is a combination of system identifiers specified by the combinedLicenseBinding.</returns>
    public string GetUniqueCombinedSystemIdentifier(int licenseBinding)
    {
      string identifier = String.Empty;
      String separator = "::";
      String identifierToCheck = String.Empty;


      // Each selected source that passes validation is appended and followed by "::". The
      // separator stays after the last part, so a board serial "ABC" and a MAC "00:11" give
      // "ABC::00:11::". Sources that are rejected leave no placeholder, so the result depends on
      // which values pass.
      if (QlmLicense.HasFlag(licenseBinding, BINDING_BIOS_UUID))
      {
        identifierToCheck = GetSMBiosUUID();
        if (IsValidIdentifier2(identifierToCheck))
        {
          identifier += identifierToCheck;
          identifier += separator;
        }
      }

      // Only this source uses the weaker IsValidIdentifier1 check. All other sources in this
      // method use IsValidIdentifier2.
      if (QlmLicense.HasFlag(licenseBinding, BINDING_MOTHERBOARD_SERIAL_NUMBER))
      {
        identifierToCheck = GetMotherBoardSerialNumber();
        if (IsValidIdentifier1(identifierToCheck))
        {
          identifier += identifierToCheck;
          identifier += separator;
        }
      }

      if (QlmLicense.HasFlag(licenseBinding, BINDING_SYSTEM_ENCLOSURE_SERIAL_NUMBER))
      {
        identifierToCheck = GetSystemEnclosureSerialNumber();
        if (IsValidIdentifier2(identifierToCheck))
        {
          identifier += identifierToCheck;
          identifier += separator;
        }
      }

      if (QlmLicense.HasFlag(licenseBinding, BINDING_BIOS_SERIAL_NUMBER))
      {
        identifierToCheck = GetBIOSSerialNumber();
        if (IsValidIdentifier2(identifierToCheck))
        {
          identifier += identifierToCheck;
          identifier += separator;
        }
      }

      if (QlmLicense.HasFlag(licenseBinding, BINDING_COMPUTER_SYSTEM_SERIAL_NUMBER))
      {
        identifierToCheck = GetComputerSystemSerialNumber();
        if (IsValidIdentifier2(identifierToCheck))
        {
          identifier += identifierToCheck;
          identifier += separator;
        }
      }
      if (QlmLicense.HasFlag(licenseBinding, BINDING_DISK_SERIAL_NUMBER))
      {
        identifierToCheck = GetFirstVolumeSerialNumber();
        if (IsValidIdentifier2(identifierToCheck))
        {
          identifier += identifierToCheck;
          identifier += separator;
        }
      }

      if (QlmLicense.HasFlag(licenseBinding, BINDING_MAC_ADDRESS))
      {
        identifierToCheck = GetFirstMACAddress();
        if (IsValidIdentifier2(identifierToCheck))
        {
          identifier += identifierToCheck;
          identifier += separator;
        }
      }

      if (QlmLicense.HasFlag(licenseBinding, BINDING_MACHINE_NAME))
      {
        identifierToCheck = GetMachineName();
        if (IsValidIdentifier2(identifierToCheck))
        {
          identifier += identifierToCheck;
          identifier += separator;
        }
      }

      // Trim removes only whitespace, not the trailing "::". When no source is selected or none
      // passes, the result is an empty string.
      String result = identifier.Trim();
      return result;
    }

    #endregion

    #region GetUniqueSystemIdentifier2

    /// <summary>
    /// Gets a string that represents a reliably unique identifier for a computer or a virtual machine.
    /// To support VMs it tries to use the SMBios to get a unique identifier and then uses the motherboard serial number,
    /// chassis serial number, bios serial number, the first volume serial number and then the compter name.
    /// </summary>
    /// <returns>Return the unique identifier for the computer or an empty string if unable to generate one.</returns>
    public string GetUniqueSystemIdentifier2()
    {
      string returnValue = GetUniqueSystemIdentifierEx2(out string decisionLog);
      return returnValue;
    }

    /// <summary>
    /// Gets a string that represents a reliably unique identifier for a computer or a virtual machine.
    /// </summary>
    /// <param name="decisionLog">Information about how the unique system identifier was genrated.</param> 
    /// <returns>Return the unique identifier for the computer or an empty string if unable to generate one.</returns>
    public string GetUniqueSystemIdentifierEx2(out string decisionLog)
    {
      string returnValue = GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding.All, out decisionLog);
      return returnValue;
    }


    /// <summary>
    /// Gets a string that represents a reliably unique identifier for a computer or a virtual machine.
    /// </summary>
    /// <param name="combinedLicenseBinding">The type of unique identifier to generate.</param>
    /// <param name="decisionLog">Information about how the unique system identifier was genrated.</param> 
    /// <returns>Return the unique identifier for the computer or an empty string if unable to generate one.</returns>
    public string GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding combinedLicenseBinding, out string decisionLog)
    {
      string identifier = String.Empty;
      decisionLog = string.Empty;

      StringBuilder decisionLogSB = new StringBuilder();

      try
      {
        // Resolution order: Docker container name, VM BIOS UUID, then the motherboard, system
        // enclosure, BIOS and computer system serials, then the first volume serial, the first MAC
        // address and the machine name. Each step runs only if its bit is set in
        // combinedLicenseBinding, and the first value that passes IsValidIdentifier2 is returned.
        if (QlmLicense.HasFlag((int)combinedLicenseBinding, BINDING_DOCKER_CONTAINER))
        {
          // Inside a container the hardware values may belong to the host or be shared, so the
          // machine name is used instead. A non-empty name is returned without running any
          // validity check.
          if (RunningInDockerContainer())
          {
            identifier = GetMachineName();
            if (!string.IsNullOrEmpty(identifier))
            {
              decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Using DockerContainer SN: {0}. ", identifier);
              return identifier;
            }
          }
          else
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Not running in DockerContainer. ");
          }
        }

        if (QlmLicense.HasFlag((int)combinedLicenseBinding, BINDING_BIOS_UUID))
        {
          // The SMBIOS UUID is tried only on a detected VM. On physical hardware this step is
          // skipped and control moves on to the board serials.
          if (RunningOnVM())
          {
            identifier = GetSMBiosUUID();
            if (!IsValidIdentifier2(identifier))
            {
              decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: VM BIOS UUID rejected: {0}. ", identifier);
            }
            else
            {
              decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Detected VM - Extracted BiosUUID: {0}. ", identifier);
              return identifier;
            }
          }
          else
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Not running in VM. ");
          }
        }

        if (QlmLicense.HasFlag((int)combinedLicenseBinding, BINDING_MOTHERBOARD_SERIAL_NUMBER))
        {
          // The Ex variants are used here so their error text can be written into the decision log
          // next to any rejected value.
          identifier = GetMotherBoardSerialNumberEx(out string errorMessageMother);
          if (!IsValidIdentifier2(identifier))
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Motherboard SN rejected: {0}. Error: {1}", identifier, errorMessageMother);
          }
          else
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Extracted Motherboard SN: {0}.", identifier);
            return identifier;
          }
        }

        if (QlmLicense.HasFlag((int)combinedLicenseBinding, BINDING_SYSTEM_ENCLOSURE_SERIAL_NUMBER))
        {
          identifier = GetSystemEnclosureSerialNumberEx(out string errorMessageEnclosure);
          if (!IsValidIdentifier2(identifier))
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: System Enclosure SN rejected: {0}. Error: {1}", identifier, errorMessageEnclosure);
          }
          else
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Extracted System Enclosure SN: {0}. ", identifier);
            return identifier;
          }
        }

        if (QlmLicense.HasFlag((int)combinedLicenseBinding, BINDING_BIOS_SERIAL_NUMBER))
        {
          identifier = GetBIOSSerialNumberEx(out string errorMessageBIOS);
          if (!IsValidIdentifier2(identifier))
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: BIOD SN rejected: {0}. Error: {1}", identifier, errorMessageBIOS);
          }
          else
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Extracted BIOS SN: {0}. ", identifier);
            return identifier;
          }
        }

        if (QlmLicense.HasFlag((int)combinedLicenseBinding, BINDING_COMPUTER_SYSTEM_SERIAL_NUMBER))
        {
          identifier = GetComputerSystemSerialNumberEx(out string errorMessageComputerSystem);
          if (!IsValidIdentifier2(identifier))
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Computer System SN rejected: {0}. Error: {1} ", identifier, errorMessageComputerSystem);
          }
          else
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer System SN: {0}. ", identifier);
            return identifier;
          }
        }

        if (QlmLicense.HasFlag((int)combinedLicenseBinding, BINDING_DISK_SERIAL_NUMBER))
        {
          identifier = GetFirstVolumeSerialNumber();
          if (!IsValidIdentifier2(identifier))
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: First Volume SN rejected: {0}. ", identifier);
          }
          else
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Volume SN: {0}. ", identifier);
            return identifier.Trim();
          }
        }

        if (QlmLicense.HasFlag((int)combinedLicenseBinding, BINDING_MAC_ADDRESS))
        {
          identifier = GetFirstMACAddress();
          if (!IsValidIdentifier2(identifier))
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: First MAC address rejected: {0}. ", identifier);
          }
          else
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Mac Address: {0}. ", identifier);
            return identifier.Trim();
          }
        }

        // The machine name is the last candidate. If it is rejected, the code still falls through
        // and returns it.
        if (QlmLicense.HasFlag((int)combinedLicenseBinding, BINDING_MACHINE_NAME))
        {
          identifier = GetMachineName();
          if (!IsValidIdentifier2(identifier))
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Computer Name rejected: {0}. ", identifier);
          }
          else
          {
            decisionLogSB.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer Name: {0}. ", identifier);
          }
        }

        // use the last identifier without checking if it resolves to a valid unique identifier
        return identifier.Trim();
      }
      finally
      {
        // This runs in finally, so decisionLog is filled on every early return and also when an
        // exception escapes.
        decisionLog = decisionLogSB.ToString();
      }

    }



    #endregion

    #region IsRunningAsUwp

    /// <summary>
    /// This function tests if the application is running a UWP app.
    /// </summary>
    /// <returns>Returns true if the apllciation is running as a UWP app otherwise it returns false.</returns>
    public bool IsRunningAsUwp()
    {
      // Always false.
      return false;      
    }


    #endregion

    #region IsPriorToWindows7

    /// <summary>
    /// This function returns True if running on Windows 7 / Windows Server 2008 R2 or any earlier version.
    /// </summary>
    /// <returns>true if runing Windows 7 or any earlier OS</returns>
    private bool IsPriorToWindows7
    {
      get
      {
        int major = Environment.OSVersion.Version.Major;
        int minor = Environment.OSVersion.Version.Minor;

        double version = major + (minor / 10.0);
        // Windows 7 and Server 2008 R2 report version 6.1 and Windows 8 reports 6.2. For example,
        // major 6 and minor 1 give 6 + 0.1 = 6.1, which counts as prior to or equal to Windows 7.
        bool returnValue = (version <= 6.1);
        return returnValue;
      }
    }

    #endregion

    #region AddInvalidUniqueSystemIdentifiers

    /// <summary>
    /// Add an invalid unique system identifier to the list of system identifiers. This will help
    /// prevent the library from creating an invalid unique system identifer.
    /// </summary>
    /// <param name="identifier">Further restrict the invalid identifiers to prevent from creating an unknown or misleading unique identifier.</param>
    public void AddInvalidUniqueSystemIdentifiers(string identifier)
    {
      if (!string.IsNullOrEmpty(identifier))
      {
        try
        {
          // New entries go into the prefix list of IsValidIdentifier1. That list is compared
          // against lowered text, so a value added here takes effect only if it is written in
          // lower case.
          invalidUniqueSystemIdentifiersStartsWith1.Add(identifier);
        }
        catch { }
      }
    }

    #endregion

    #region RunningInDocker

    /// <summary>
    /// This function tests if the running in a Docker container.
    /// </summary>
    /// <returns>Returns true if running in a Docker container.</returns>
    public bool RunningInDockerContainer()
    {
      bool returnValue = false;
      // Container detection depends only on this environment variable. bool.Parse accepts "true"
      // or "false" in any letter case. Any other text is ignored and counts as not running in a
      // container.
      var runningInDocker = Environment.GetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER");
      if (!string.IsNullOrEmpty(runningInDocker))
      {
        try
        {
          returnValue = bool.Parse(runningInDocker);
        }
        catch
        { }
      }
      return returnValue;
    }

    #endregion

    #region IsInSubnet


    /// <summary>
    /// This function tests if the IP address is within the specified subnet.
    /// </summary>
    /// <param name="ipAddress">IP address in dotted notation (xxx.xxx.xxx.xxx)</param>
    /// <param name="subnetMask">Subnet in CIDR notation (xxx.xxx.xxx.xxx/nn)</param>
    /// <returns>Returns true if the specified IP resides within the specified subnet. Otherwise, it returns false.</returns>
    public bool IsInSubnet(string ipAddress, string subnetMask)
    {
      bool returnValue = false;

      try
      {
        // A malformed address, a missing "/nn" part or a non-numeric prefix length throws here,
        // and the method returns false.
        IPAddress ip = IPAddress.Parse(ipAddress);
        IPAddress subnet = IPAddress.Parse(subnetMask.Split('/')[0]);
        int cidr = int.Parse(subnetMask.Split('/')[1]);
        byte[] ipAddressBytes = ip.GetAddressBytes();
        byte[] subnetMaskBytes = subnet.GetAddressBytes();

        // IPv4 and IPv6 addresses cannot be compared byte for byte. This exception is caught
        // below, so a mixed pair returns false.
        if (ipAddressBytes.Length != subnetMaskBytes.Length)
        {
          throw new ArgumentException("Length of IP address and subnet mask do not match.");
        }

        // The CIDR length is split into whole bytes and leftover bits. For example, /20 gives 2
        // full bytes that must match exactly, plus 4 bits of the third byte.
        int fullBytes = cidr / 8;
        int remainingBits = cidr % 8;

        for (int i = 0; i < fullBytes; i++)
        {
          if (ipAddressBytes[i] != subnetMaskBytes[i])
          {
            return false;
          }
        }

        if (remainingBits > 0)
        {
          int mask = 0xFF << (8 - remainingBits);
          if ((ipAddressBytes[fullBytes] & mask) != (subnetMaskBytes[fullBytes] & mask))
          {
            return false;
          }
        }

        // A prefix length of 0 skips both checks, so every address of the same family is in the
        // subnet.
        returnValue = true;
      }
      catch { }
      return returnValue;
    }

    #endregion

    #region Private: GetResponce

    /// <summary>
    /// Returns the whole response body as text, or an empty string if the request or the read fails
    /// for any reason.
    /// </summary>
    private string GetResponce(string url)
    {
      try
      {
        WebClient client = new WebClient();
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

    #region GetGeographicLocation


    /// <summary>
    /// This function returns the iso country code.
    /// </summary>
    /// <param name="serviceUrl">https://api.ipstack.com</param>
    /// <param name="ipAddress">IP address in dotted decimal format.</param>
    /// <param name="apiKey">Registered API key.</param>
    /// <param name="json">The json returned by requesting url/ipAddress?accessKey=apiKey</param>
    /// <returns>The response is a JSON string containing the geographic location.
    /// {"ip":"203.0.113.10","type":"ipv4","continent_code":"NA",
    /// "continent_name":"North America","country_code":"US","country_name":"United States",
    /// "region_code":"NY","region_name":"New York","city":"New York","zip":"10016",
    /// "latitude":40.7455,"longitude":-73.9786,"msa":"35620","dma ":"501","radius":"15",
    /// "ip_routing_type":"fixed","connection_type":"broadband","location":
    /// { "geoname_id":5128638,"capital":"Washington D.C.","languages":
    /// [{"code":"en","name":"English","native":"English"}],
    /// "country_flag":"http://assets.ipstack.com/flags/us.svg",
    /// "country_flag_emoji":"🇺🇸","country_flag_emoji_unicode":"U+1F1FA U+1F1F8","calling_code":"1",
    /// "is_eu":false}}
    /// </returns>
    public string GetGeographicLocation(string serviceUrl, string ipAddress, string apiKey, out string json)
    {
      json = string.Empty;
      if (!string.IsNullOrEmpty(serviceUrl) && !string.IsNullOrEmpty(ipAddress))
      {
        try
        {
          WebClient client = new WebClient();
          // The IP address and key are placed straight into the query string. The response is
          // expected to be JSON with an optional "success" flag and a "country_code" field.
          string url = $"{serviceUrl}/{ipAddress}?access_key={apiKey}";
          json = GetResponce(url);

          if (!string.IsNullOrEmpty(json))
          {
            JsonNode data = JsonNode.Parse(json);
            // The country code is returned unless "success" is present and false. A missing
            // country code, a parse error or a failed request gives an empty string, while json
            // still holds whatever text was received.
            var success = data != null && (data["success"] == null || (bool)data["success"]);

            if (success)
            {
              string CountryCode = data["country_code"].ToString();
              return CountryCode;
            }
          }
        }
        catch (Exception)
        {
        }
      }
      return string.Empty; ;

    }

    #endregion

    /// <summary>
    /// Not referenced in this class.
    /// </summary>
    private enum SourceKind
    {
      First = 0,
      Second = 1,
      Third = 2,
      Fourth = 3,
      Fifth = 4,
      Sixth = 5,
      Seventh = 6,
    }
  }
  #endregion
}
