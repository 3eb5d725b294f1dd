/*
 * Reads hardware and environment identifiers from WMI, Active Directory, the registry and
 * environment variables, and turns them into a machine identity for license binding. Each
 * single-value getter returns an empty string (or null in a few cases) instead of throwing when
 * the platform is not Windows or a query fails. The validity checks reject placeholder serials
 * with fixed prefix, substring and exact-match lists plus optional regex exceptions. The
 * identifier builders walk the sources in a fixed priority order, either returning the first value
 * that passes or, for the combined form, joining every selected valid value with "::". A few
 * helpers also cover VM detection, subnet matching and a geolocation lookup over HTTP.
 */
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
using System.Security.Principal;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace QlmLicenseLib;

/// <summary>
/// Exposed to COM with a fixed class id and prog id, so the attribute values must stay stable for
/// callers that already registered them; the class implements IQlmHardware.
/// </summary>
[Guid("81E3115F-9F8C-47C8-9AB6-2DA6F317CF01")]
[ComVisible(true)]
[Serializable]
[ProgId("Bratelor.QlmHardware")]
public class QlmHardware : IQlmHardware
{
	/// <summary>
	/// Values 0 through 6 follow the Win32_LogicalDisk DriveType numbering;
	/// GetFirstVolumeSerialNumber filters on types 0, 1, 3 and 5 with the same numbers written
	/// inline.
	/// </summary>
	private enum EDriveTypes
	{
		Unknown,
		NoRootDirectory,
		Removable,
		LocalDisk,
		Network,
		CompactDisc,
		RamDisk
	}

	/// <summary>
	/// WMI namespace, query and property names; the methods below repeat the same literals inline,
	/// so editing a constant alone changes nothing.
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
	/// Regex patterns, lowercased, built by the UniqueSystemIdentifierExceptions setter; stays null
	/// until that setter gets a non-empty value, and IsValidByException skips the check while it is
	/// null.
	/// </summary>
	private List<string> exceptionsUniqueSystemIdentifiers;

	/// <summary>
	/// Raw comma-separated text last assigned through UniqueSystemIdentifierExceptions, returned
	/// unchanged by its getter.
	/// </summary>
	private string exceptionsUniqueSystemIdentifiersCsv;

	/// <summary>
	/// Prefixes checked by IsValidIdentifier1 against the trimmed, lowercased identifier;
	/// AddInvalidUniqueSystemIdentifiers appends to this list at run time.
	/// </summary>
	private List<string> invalidUniqueSystemIdentifiersStartsWith1 = new List<string>
	{
		"base", "none", "not", "invalid", "to be filled", "type2", "default", "tobefilled"
	};

	private List<string> invalidUniqueSystemIdentifiersContains1 = new List<string> { "12345678", "XXXXXXXX", "NULL" };

	/// <summary>
	/// Compared case-insensitively for equality in IsValidIdentifier1; starts empty.
	/// </summary>
	private List<string> invalidUniqueSystemIdentifiersExactMatch1 = new List<string>();

	/// <summary>
	/// The three "2" lists are applied only by IsValidIdentifier2, after IsValidIdentifier1 has
	/// passed, and against the identifier exactly as the caller passed it.
	/// </summary>
	private List<string> invalidUniqueSystemIdentifiersStartsWith2 = new List<string> { "n/a", "oemchassisserialnumber", "00000000", "xxxxxxxx" };

	private List<string> invalidUniqueSystemIdentifiersContains2 = new List<string> { "xxxxxxxx", "null", "defaultstring" };

	private List<string> invalidUniqueSystemIdentifiersExactMatch2 = new List<string> { "oem", "chassisserialnumber", "serial#", "0" };

	/// <summary>
	/// Combines the tests of RunningOnHyperV, RunningOnVMWare, RunningOnVirtualBox and RunningOnKVM
	/// in one pass over Win32_ComputerSystem, returning true on the first instance that matches any
	/// of them; a failed query yields false.
	/// </summary>
	public bool RunningOnVM()
	{
		if (!OperatingSystem.IsWindows())
		{
			return false;
		}
		bool result = false;
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				string manufacturer = GetWMIString(managementObject, "Manufacturer").ToLower();
				string model = GetWMIString(managementObject, "Model").ToLower();
				// GetWMIString never returns null, so the lowercased values are always safe to
				// test; the KVM case needs exact equality while the others use substrings.
				if ((!string.IsNullOrEmpty(manufacturer) && manufacturer.Contains("microsoft") && model.Contains("virtual")) || (!string.IsNullOrEmpty(manufacturer) && manufacturer.Contains("vmware")) || (!string.IsNullOrEmpty(model) && model.Contains("virtualbox")) || (!string.IsNullOrEmpty(manufacturer) && !string.IsNullOrEmpty(model) && manufacturer == "red hat" && model == "kvm"))
				{
					result = true;
					if (result)
					{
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

	/// <summary>
	/// True when any Win32_ComputerSystem manufacturer contains "vmware", case-insensitively; WMI
	/// errors give false.
	/// </summary>
	public bool RunningOnVMWare()
	{
		if (!OperatingSystem.IsWindows())
		{
			return false;
		}
		bool result = false;
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (GetWMIString((ManagementObject)enumerator.Current, "Manufacturer").ToLower().Contains("vmware"))
				{
					result = true;
					if (result)
					{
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

	/// <summary>
	/// Matches a manufacturer containing "microsoft" together with a model containing "virtual", so
	/// a physical machine from the same maker with another model is not counted.
	/// </summary>
	public bool RunningOnHyperV()
	{
		if (!OperatingSystem.IsWindows())
		{
			return false;
		}
		bool result = false;
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				string manufacturer = GetWMIString(managementObject, "Manufacturer").ToLower();
				string model = GetWMIString(managementObject, "Model").ToLower();
				if (!string.IsNullOrEmpty(manufacturer) && manufacturer.Contains("microsoft") && model.Contains("virtual"))
				{
					result = true;
					if (result)
					{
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

	/// <summary>
	/// Looks only at the model string, case-insensitively, for "virtualbox".
	/// </summary>
	public bool RunningOnVirtualBox()
	{
		if (!OperatingSystem.IsWindows())
		{
			return false;
		}
		bool result = false;
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (GetWMIString((ManagementObject)enumerator.Current, "Model").ToLower().Contains("virtualbox"))
				{
					result = true;
					if (result)
					{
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

	/// <summary>
	/// Requires exact lowercase values "red hat" and "kvm"; a model such as "kvm-2" would not
	/// match.
	/// </summary>
	public bool RunningOnKVM()
	{
		if (!OperatingSystem.IsWindows())
		{
			return false;
		}
		bool result = false;
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				string manufacturer = GetWMIString(managementObject, "Manufacturer").ToLower();
				string model = GetWMIString(managementObject, "Model").ToLower();
				if (!string.IsNullOrEmpty(manufacturer) && !string.IsNullOrEmpty(model) && manufacturer == "red hat" && model == "kvm")
				{
					result = true;
					if (result)
					{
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

	/// <summary>
	/// Wraps the IsTerminalServer helper so that any exception it raises becomes false.
	/// </summary>
	public bool RunningOnTerminalServer()
	{
		bool result = false;
		try
		{
			result = IsTerminalServer.IsRunningOnTerminalServer();
		}
		catch
		{
		}
		return result;
	}

	public string GetLoggedInUser(out string errorMessage)
	{
		errorMessage = string.Empty;
		string result = string.Empty;
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		using WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
		WindowsPrincipal windowsPrincipal = new WindowsPrincipal(windowsIdentity);
		if (windowsPrincipal != null)
		{
			result = windowsPrincipal.Identity.Name;
		}
		if (string.IsNullOrEmpty(result))
		{
			errorMessage = Resources.Res_ErrorGettingLoggedInUser;
		}
		return result;
	}

	/// <summary>
	/// Builds session id, client name and user joined by underscores, e.g. session 2, client "PC7",
	/// user "DOM\ann" gives "2_PC7_DOM\ann"; empty when not on a terminal server. Unlike
	/// RunningOnTerminalServer, nothing here catches exceptions from the helper calls.
	/// </summary>
	public string GetTerminalServerUniqueIdentifier()
	{
		string result = string.Empty;
		if (IsTerminalServer.IsRunningOnTerminalServer())
		{
			int terminalServerSessionID = IsTerminalServer.GetTerminalServerSessionID();
			string terminalServerClientNameWTSAPI = IsTerminalServer.GetTerminalServerClientNameWTSAPI();
			string text = string.Empty;
			if (OperatingSystem.IsWindows())
			{
				text = new WindowsPrincipal(WindowsIdentity.GetCurrent()).Identity.Name;
			}
			result = terminalServerSessionID + "_" + terminalServerClientNameWTSAPI + "_" + text;
		}
		return result;
	}

	/// <summary>
	/// Returns the ProcessorId of the first Win32_Processor instance that has one, skipping
	/// instances with an empty id.
	/// </summary>
	public string GetFirstCPUID_Obsolete()
	{
		string text = "";
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("Select * FROM WIN32_Processor").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				text = GetWMIString((ManagementObject)enumerator.Current, "ProcessorId");
				if (!string.IsNullOrEmpty(text))
				{
					return text;
				}
			}
		}
		catch
		{
		}
		return string.Empty;
	}

	/// <summary>
	/// Joins every non-empty ProcessorId with ";", e.g. two sockets give "ID1;ID2"; the separator
	/// is added only between items, and a failure part-way returns what was joined so far.
	/// </summary>
	public string GetCPUIDs_Obsolete()
	{
		string text = "";
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("Select * FROM WIN32_Processor").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				string wMIString = GetWMIString((ManagementObject)enumerator.Current, "ProcessorId");
				if (!string.IsNullOrEmpty(wMIString))
				{
					if (!string.IsNullOrEmpty(text))
					{
						text += ";";
					}
					text += wMIString;
				}
			}
		}
		catch
		{
		}
		return text;
	}

	/// <summary>
	/// Queries only drive types Unknown, NoRootDirectory, LocalDisk and CompactDisc on the local
	/// machine, returning the trimmed serial of the first named disk that has one; an error on one
	/// disk skips it rather than ending the search.
	/// </summary>
	public string GetFirstVolumeSerialNumber()
	{
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			ManagementScope scope = new ManagementScope("\\\\localhost\\ROOT\\CIMV2");
			ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_LogicalDisk Where DriveType = 0 or DriveType = 1 or DriveType = 3 Or DriveType = 5");
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher(scope, query).Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				try
				{
					if (!string.IsNullOrEmpty(GetWMIString(managementObject, "Name")))
					{
						string wMIString = GetWMIString(managementObject, "VolumeSerialNumber");
						if (!string.IsNullOrEmpty(wMIString))
						{
							return wMIString.Trim();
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
	/// Same idea as GetFirstVolumeSerialNumber but over every logical disk instance with no drive
	/// type filter, and the serial is returned untrimmed.
	/// </summary>
	private string GetVolumeSerialNumber()
	{
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			ManagementObjectCollection managementObjectCollection = new ManagementClass("Win32_LogicalDisk").GetInstances();
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectCollection.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				if (!string.IsNullOrEmpty(GetWMIString(managementObject, "Name")))
				{
					string wMIString = GetWMIString(managementObject, "VolumeSerialNumber");
					if (!string.IsNullOrEmpty(wMIString))
					{
						return wMIString;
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
	/// Matches the disk Name case-insensitively, so "c:" finds "C:"; returns that disk's serial,
	/// which may be empty, or empty when no disk matches.
	/// </summary>
	public string GetVolumeSerialNumber(string volumeName)
	{
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			ManagementObjectCollection managementObjectCollection = new ManagementClass("Win32_LogicalDisk").GetInstances();
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectCollection.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				if (string.Compare(GetWMIString(managementObject, "Name"), volumeName, ignoreCase: true) == 0)
				{
					return GetWMIString(managementObject, "VolumeSerialNumber");
				}
			}
		}
		catch
		{
		}
		return string.Empty;
	}

	/// <summary>
	/// Connects explicitly to the local CIMV2 scope and reads UUID from
	/// Win32_ComputerSystemProduct; if several instances exist the last one wins, and a null UUID
	/// throws inside the try so the value read so far is returned, trimmed.
	/// </summary>
	public string GetSMBiosUUID()
	{
		string result = string.Empty;
		string machineName = "localhost";
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			ManagementScope managementScope = new ManagementScope($"\\\\{machineName}\\root\\CIMV2");
			managementScope.Connect();
			ObjectQuery query = new ObjectQuery("SELECT UUID FROM Win32_ComputerSystemProduct");
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher(managementScope, query).Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				result = enumerator.Current["UUID"].ToString();
			}
		}
		catch
		{
		}
		return result.Trim();
	}

	public string GetFirstMACAddress()
	{
		return GetFirstMACAddress(stripSeparator: false);
	}

	/// <summary>
	/// Returns the MACAddress of the first adapter from GetAllAdapters that has one, in WMI
	/// enumeration order; with stripSeparator, "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E".
	/// </summary>
	public string GetFirstMACAddress(bool stripSeparator)
	{
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			IEnumerator enumerator = GetAllAdapters().GetEnumerator();
			string[] separators = new string[2] { ":", "-" };
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				try
				{
					string wMIString = GetWMIString(managementObject, "MACAddress");
					if (!string.IsNullOrEmpty(wMIString))
					{
						if (stripSeparator)
						{
							wMIString = StripSeparator(wMIString, separators);
						}
						return wMIString;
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
	/// Removes every occurrence of each separator in turn, e.g. with ":" and "-" both "AA:BB" and
	/// "AA-BB" become "AABB".
	/// </summary>
	private string StripSeparator(string input, string[] toRemove)
	{
		try
		{
			string[] array = toRemove;
			int num = 0;
			while (num < array.Length)
			{
				string s2 = array[num];
				input = input.Replace(s2, "");
				num++;
			}
		}
		catch
		{
		}
		return input;
	}

	public string GetMACAddresses()
	{
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		return GetMACAddresses(stripSeparator: false);
	}

	/// <summary>
	/// Joins every non-empty adapter MAC with ";", stripping separators per address when asked, so
	/// two adapters give e.g. "00:11:22:33:44:55;66:77:88:99:AA:BB".
	/// </summary>
	public string GetMACAddresses(bool stripSeparator)
	{
		string result = string.Empty;
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			IEnumerator enumerator = GetAllAdapters().GetEnumerator();
			string[] separators = new string[2] { ":", "-" };
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				try
				{
					string wMIString = GetWMIString(managementObject, "MACAddress");
					if (!string.IsNullOrEmpty(wMIString))
					{
						if (!string.IsNullOrEmpty(result))
						{
							result += ";";
						}
						if (stripSeparator)
						{
							wMIString = StripSeparator(wMIString, separators);
						}
						result += wMIString;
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

	/// <summary>
	/// Despite its name, reads SerialNumber from Win32_BIOS, stops at the first non-empty value and
	/// trims only the ends, keeping inner spaces unlike GetBIOSSerialNumberEx.
	/// </summary>
	public string GetBiosUuid()
	{
		string text = "";
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("Select * FROM Win32_BIOS").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				text = GetWMIString((ManagementObject)enumerator.Current, "SerialNumber");
				if (!string.IsNullOrEmpty(text))
				{
					break;
				}
			}
		}
		catch
		{
		}
		return text.Trim();
	}

	public string GetMotherBoardSerialNumber()
	{
		string errorMessage = string.Empty;
		return GetMotherBoardSerialNumberEx(out errorMessage);
	}

	/// <summary>
	/// Takes the first non-empty baseboard SerialNumber, trims it and removes inner spaces, so " AB
	/// 12 34 " becomes "AB1234"; an exception fills errorMessage and returns whatever text held at
	/// that point.
	/// </summary>
	public string GetMotherBoardSerialNumberEx(out string errorMessage)
	{
		string text = "";
		errorMessage = string.Empty;
		if (!OperatingSystem.IsWindows())
		{
			errorMessage = "GetMotherBoardSerialNumber: Unsupported operating system.";
			return string.Empty;
		}
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("Select * FROM Win32_Baseboard").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				text = GetWMIString(managementObject, "SerialNumber");
				if (!string.IsNullOrEmpty(text))
				{
					text = text.Trim();
					text = text.Replace(" ", string.Empty);
					break;
				}
			}
		}
		catch (Exception ex)
		{
			errorMessage = ex.Message;
		}
		return text;
	}

	public string GetSystemEnclosureSerialNumber()
	{
		string errorMessage;
		return GetSystemEnclosureSerialNumberEx(out errorMessage);
	}

	/// <summary>
	/// Same pattern as GetMotherBoardSerialNumberEx applied to Win32_SystemEnclosure.SerialNumber.
	/// </summary>
	public string GetSystemEnclosureSerialNumberEx(out string errorMessage)
	{
		string text = "";
		errorMessage = string.Empty;
		if (!OperatingSystem.IsWindows())
		{
			errorMessage = "GetSystemEnclosureSerialNumberEx: operating system not sipported. ";
			return string.Empty;
		}
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("Select * FROM Win32_SystemEnclosure").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				text = GetWMIString(managementObject, "SerialNumber");
				if (!string.IsNullOrEmpty(text))
				{
					text = text.Trim();
					text = text.Replace(" ", string.Empty);
					break;
				}
			}
		}
		catch (Exception ex)
		{
			errorMessage = ex.Message;
		}
		return text;
	}

	public string GetBIOSSerialNumber()
	{
		string errorMessage;
		return GetBIOSSerialNumberEx(out errorMessage);
	}

	/// <summary>
	/// Same pattern applied to Win32_BIOS.SerialNumber, so its result can differ from GetBiosUuid
	/// only by removed inner spaces.
	/// </summary>
	public string GetBIOSSerialNumberEx(out string errorMessage)
	{
		string text = "";
		errorMessage = string.Empty;
		if (!OperatingSystem.IsWindows())
		{
			errorMessage = "GetBIOSSerialNumberEx: operating system not supported. ";
			return string.Empty;
		}
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("Select * FROM Win32_BIOS").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				text = GetWMIString(managementObject, "SerialNumber");
				if (!string.IsNullOrEmpty(text))
				{
					text = text.Trim();
					text = text.Replace(" ", string.Empty);
					break;
				}
			}
		}
		catch (Exception ex)
		{
			errorMessage = ex.Message;
		}
		return text;
	}

	public string GetComputerSystemSerialNumber()
	{
		string errorMessage;
		return GetComputerSystemSerialNumberEx(out errorMessage);
	}

	/// <summary>
	/// Reads IdentifyingNumber, not SerialNumber, from Win32_ComputerSystemProduct, then trims and
	/// removes spaces like the other Ex getters.
	/// </summary>
	public string GetComputerSystemSerialNumberEx(out string errorMessage)
	{
		string text = "";
		errorMessage = string.Empty;
		if (!OperatingSystem.IsWindows())
		{
			errorMessage = "GetComputerSystemSerialNumberEx: operating system not supported. ";
			return string.Empty;
		}
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("Select * FROM Win32_ComputerSystemProduct").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				text = GetWMIString(managementObject, "IdentifyingNumber");
				if (!string.IsNullOrEmpty(text))
				{
					text = text.Trim();
					text = text.Replace(" ", string.Empty);
					break;
				}
			}
		}
		catch (Exception ex)
		{
			errorMessage = ex.Message;
		}
		return text;
	}

	/// <summary>
	/// Returns the name of the domain the computer is joined to; if the lookup throws, its message
	/// goes to errorMessage and the result is empty.
	/// </summary>
	public string GetActiveDirectoryComputerDomain(out string errorMessage)
	{
		errorMessage = string.Empty;
		string text = string.Empty;
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			Domain domain = Domain.GetComputerDomain();
			if (domain != null)
			{
				text = domain.Name;
			}
		}
		catch (Exception ex)
		{
			errorMessage = ex.Message;
		}
		return text;
	}

	/// <summary>
	/// Uses the current user context domain rather than the computer's, so the two domain methods
	/// can differ; errors are reported the same way.
	/// </summary>
	public string GetActiveDirectoryAppDomain(out string errorMessage)
	{
		errorMessage = string.Empty;
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			Domain currentDomain = Domain.GetCurrentDomain();
			if (currentDomain != null)
			{
				return currentDomain.Name;
			}
		}
		catch (Exception ex)
		{
			errorMessage = ex.Message;
		}
		return string.Empty;
	}

	public string GetMachineName()
	{
		return Environment.MachineName;
	}

	private static bool Is64Bit()
	{
		return Environment.Is64BitOperatingSystem;
	}

	/// <summary>
	/// Prefers the WMI Caption of the first operating system instance that has one and falls back
	/// to the registry productName only when WMI gave nothing.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public string GetOperatingSystem()
	{
		string text = "";
		bool flag = Is64Bit();
		if (!OperatingSystem.IsWindows())
		{
			return string.Empty;
		}
		try
		{
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_OperatingSystem").Get().GetEnumerator();
			// The loop stops as soon as a non-empty Caption is found.
			while (enumerator.MoveNext() && string.IsNullOrEmpty(text))
			{
				text = GetWMIString((ManagementObject)enumerator.Current, "Caption");
			}
		}
		catch
		{
		}
		if (string.IsNullOrEmpty(text))
		{
			try
			{
				// A 64-bit system reads the value through the RegistryWOW6432 helper; the plain
				// Registry path runs only when the system is not 64-bit, so an empty helper result
				// on 64-bit leaves the result empty.
				if (flag)
				{
					text = RegistryWOW6432.GetRegKey64(RegHive.HKEY_LOCAL_MACHINE, "Software\\Microsoft\\Windows NT\\CurrentVersion", "productName");
				}
				if (string.IsNullOrEmpty(text) && !flag)
				{
					using RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion");
					text = (string)registryKey.GetValue("productName");
				}
			}
			catch
			{
			}
		}
		return text;
	}

	/// <summary>
	/// Returns the logon account of the named service, null off Windows and empty when no service
	/// matches or the query fails.
	/// </summary>
	public string GetServiceLogonInfo(string serviceName)
	{
		if (!OperatingSystem.IsWindows())
		{
			return null;
		}
		try
		{
			// Escapes backslashes first and then single quotes so the name fits inside the quoted
			// WQL literal, e.g. my'svc becomes my\'svc.
			string escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
			using ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery($"select name, startname from Win32_Service where name = '{escapedServiceName}'"));
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = searcher.Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				return managementObject["startname"].ToString();
			}
		}
		catch
		{
		}
		return string.Empty;
	}

	/// <summary>
	/// Uses the folder of the calling assembly, so the answer describes the USB drive the caller
	/// was loaded from.
	/// </summary>
	public string GetUSBSerialNumber()
	{
		string directoryName = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
		return GetUSBSerialNumber(directoryName);
	}

	/// <summary>
	/// Walks USB disk drives, maps each to its drive letter and returns the physical media serial
	/// of the one whose letter matches the first character of the path root, e.g. path "E:\app"
	/// matches a disk mapped to "E:".
	/// </summary>
	public string GetUSBSerialNumber(string path)
	{
		if (!OperatingSystem.IsWindows())
		{
			return null;
		}
		try
		{
			string bDriveLetter = Path.GetPathRoot(path);
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'").Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject diskDrive = (ManagementObject)enumerator.Current;
				string text = "Win32_PhysicalMedia.Tag='";
				object obj = diskDrive["DeviceID"];
				// The Win32_PhysicalMedia object is keyed by the disk's DeviceID, so its
				// SerialNumber is only fetched when the return line reads it.
				ManagementObject physicalMedia = new ManagementObject(text + ((obj == null) ? null : obj.ToString()) + "'");
				if (string.Compare(GetDriveLetterFromDiskDrive(diskDrive), 0, bDriveLetter, 0, 1, ignoreCase: true) == 0)
				{
					return physicalMedia["SerialNumber"].ToString();
				}
			}
		}
		catch
		{
		}
		return string.Empty;
	}

	/// <summary>
	/// Follows disk to partition to logical disk through two WMI associator queries and returns the
	/// Name of the first logical disk found, such as "E:"; each partition visited is also written
	/// to the console.
	/// </summary>
	[SupportedOSPlatform("windows")]
	private string GetDriveLetterFromDiskDrive(ManagementObject mobDisk)
	{
		try
		{
			ManagementObjectSearcher partitionSearcher = new ManagementObjectSearcher("Associators of {Win32_DiskDrive.DeviceID='" + mobDisk.Properties["DeviceID"].Value.ToString() + "'}where AssocClass=Win32_DiskDriveToDiskPartition");
			partitionSearcher.Options.Timeout = ManagementOptions.InfiniteTimeout;
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = partitionSearcher.Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject partition = (ManagementObject)enumerator.Current;
				Console.WriteLine("DeviceID: {0}  BootPartition: {1}", partition.Properties["DeviceID"].Value.ToString(), partition.Properties["BootPartition"].Value.ToString());
				ManagementObjectSearcher logicalDiskSearcher = new ManagementObjectSearcher("Associators of {Win32_DiskPartition.DeviceID='" + partition.Properties["DeviceID"].Value.ToString() + "'} where AssocClass=Win32_LogicalDiskToPartition");
				logicalDiskSearcher.Options.Timeout = ManagementOptions.InfiniteTimeout;
				using ManagementObjectCollection.ManagementObjectEnumerator enumerator2 = logicalDiskSearcher.Get().GetEnumerator();
				while (enumerator2.MoveNext())
				{
					return enumerator2.Current.Properties["Name"].Value.ToString();
				}
			}
		}
		catch
		{
		}
		return string.Empty;
	}

	/// <summary>
	/// Collects adapters whose NetConnectionStatus is set into a Queue; its order decides which MAC
	/// address counts as first, and a failed query returns an empty or partial queue.
	/// </summary>
	[SupportedOSPlatform("windows")]
	private Queue GetAllAdapters()
	{
		Queue queue = new Queue();
		try
		{
			using ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery("select * from Win32_NetworkAdapter where NetConnectionStatus <> null"));
			using ManagementObjectCollection.ManagementObjectEnumerator enumerator = searcher.Get().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ManagementObject managementObject = (ManagementObject)enumerator.Current;
				queue.Enqueue(managementObject);
			}
		}
		catch
		{
		}
		return queue;
	}

	/// <summary>
	/// Unboxes the property as bool; a missing property, null object or other stored type yields
	/// false.
	/// </summary>
	[SupportedOSPlatform("windows")]
	private bool GetWMIBool(ManagementObject mgmtObject, string property)
	{
		bool result = false;
		try
		{
			if (mgmtObject != null)
			{
				object obj = mgmtObject[property];
				if (obj != null)
				{
					result = (bool)obj;
				}
			}
		}
		catch
		{
		}
		return result;
	}

	/// <summary>
	/// Unboxing needs the property to be stored as a uint; any other type throws and is turned into
	/// 0, as is a missing value.
	/// </summary>
	[SupportedOSPlatform("windows")]
	private uint GetWMIInt(ManagementObject mgmtObject, string property)
	{
		uint result = 0u;
		try
		{
			if (mgmtObject != null)
			{
				object obj = mgmtObject[property];
				if (obj != null)
				{
					result = (uint)obj;
				}
			}
		}
		catch
		{
		}
		return result;
	}

	/// <summary>
	/// Never returns null: a null object, missing property, null value or non-string value all give
	/// an empty string.
	/// </summary>
	[SupportedOSPlatform("windows")]
	private string GetWMIString(ManagementObject mgmtObject, string property)
	{
		string result = string.Empty;
		try
		{
			object obj;
			if (mgmtObject != null && (obj = mgmtObject[property]) != null)
			{
				result = (string)obj;
			}
		}
		catch
		{
			result = string.Empty;
		}
		if (result == null)
		{
			result = string.Empty;
		}
		return result;
	}

	/// <summary>
	/// Rejects null or blank input, anything of two characters or fewer after trimming, and any
	/// value matching the "1" lists, then lets IsValidByException veto the rest. Example: "To Be
	/// Filled By O.E.M." lowercases to a string starting with "to be filled" and is rejected.
	/// </summary>
	public bool IsValidIdentifier1(string identifier)
	{
		bool result = default(bool);
		try
		{
			if (string.IsNullOrWhiteSpace(identifier))
			{
				result = false;
				return result;
			}
			// Lowercasing and trimming here also feed IsValidByException, so exception patterns
			// see the normalised value.
			identifier = identifier.ToLower().Trim();
			if (identifier.Length <= 2)
			{
				result = false;
				return result;
			}
			foreach (string item in invalidUniqueSystemIdentifiersStartsWith1)
			{
				if (identifier.StartsWith(item))
				{
					result = false;
					return result;
				}
			}
			foreach (string item2 in invalidUniqueSystemIdentifiersContains1)
			{
				if (identifier.Contains(item2))
				{
					result = false;
					return result;
				}
			}
			foreach (string item3 in invalidUniqueSystemIdentifiersExactMatch1)
			{
				if (string.Compare(item3, identifier, ignoreCase: true) == 0)
				{
					result = false;
					return result;
				}
			}
		}
		catch
		{
		}
		// Reached when no list matched or an exception was swallowed above; the regex exceptions
		// have the last word.
		if (!IsValidByException(identifier))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Applies IsValidIdentifier1 first, then the "2" lists against the original string, so those
	/// checks are case-sensitive; e.g. "n/a 0001" passes the first stage and is then rejected by
	/// the "n/a" prefix. An exception while checking counts the identifier as valid.
	/// </summary>
	public bool IsValidIdentifier2(string identifier)
	{
		try
		{
			if (!IsValidIdentifier1(identifier))
			{
				return false;
			}
			foreach (string item in invalidUniqueSystemIdentifiersStartsWith2)
			{
				if (identifier.StartsWith(item))
				{
					return false;
				}
			}
			foreach (string item2 in invalidUniqueSystemIdentifiersContains2)
			{
				if (identifier.Contains(item2))
				{
					return false;
				}
			}
			{
				foreach (string item3 in invalidUniqueSystemIdentifiersExactMatch2)
				{
					if (string.Compare(item3, identifier, ignoreCase: true) == 0)
					{
						return false;
					}
				}
				return true;
			}
		}
		catch
		{
		}
		return true;
	}

	/// <summary>
	/// Returns false as soon as any stored pattern matches anywhere in the identifier; a failing
	/// pattern match is swallowed and the value counts as valid.
	/// </summary>
	private bool IsValidByException(string identifier)
	{
		try
		{
			if (exceptionsUniqueSystemIdentifiers != null)
			{
				foreach (string item in exceptionsUniqueSystemIdentifiers)
				{
					if (Regex.IsMatch(identifier, item))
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
	/// The setter stores the raw text and, when it is non-empty, rebuilds the pattern list by
	/// splitting on commas and lowercasing each part, e.g. "ABC.*,^x1" gives "abc.*" and "^x1";
	/// null or empty only updates the text and leaves the earlier list in place.
	/// </summary>
	public string UniqueSystemIdentifierExceptions
	{
		get
		{
			return exceptionsUniqueSystemIdentifiersCsv;
		}
		set
		{
			exceptionsUniqueSystemIdentifiersCsv = value;
			if (string.IsNullOrEmpty(value))
			{
				return;
			}
			string[] array = value.Split(',');
			exceptionsUniqueSystemIdentifiers = new List<string>();
			string[] array2 = array;
			foreach (string text in array2)
			{
				exceptionsUniqueSystemIdentifiers.Add(text.ToLower());
			}
		}
	}

	/// <summary>
	/// Priority order: the machine name inside a container, the SMBIOS UUID on a VM, then
	/// motherboard, enclosure, BIOS, computer system, first volume and first MAC, checking each
	/// with IsValidIdentifier1. The machine name is the last fallback and is returned even if it
	/// would fail validation.
	/// </summary>
	public string GetUniqueSystemIdentifier1()
	{
		string text = string.Empty;
		if (RunningInDockerContainer())
		{
			text = GetMachineName();
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}
		}
		if (RunningOnVM())
		{
			text = GetSMBiosUUID();
			if (IsValidIdentifier1(text))
			{
				return text;
			}
		}
		text = GetMotherBoardSerialNumber();
		if (!IsValidIdentifier1(text))
		{
			text = GetSystemEnclosureSerialNumber();
		}
		else
		{
			return text;
		}
		if (!IsValidIdentifier1(text))
		{
			text = GetBIOSSerialNumber();
		}
		else
		{
			return text;
		}
		if (!IsValidIdentifier1(text))
		{
			text = GetComputerSystemSerialNumber();
		}
		else
		{
			return text;
		}
		if (!IsValidIdentifier1(text))
		{
			text = GetFirstVolumeSerialNumber();
		}
		else
		{
			return text;
		}
		if (!IsValidIdentifier1(text))
		{
			text = GetFirstMACAddress();
		}
		else
		{
			return text.Trim();
		}
		if (!IsValidIdentifier1(text))
		{
			text = GetMachineName();
		}
		return text.Trim();
	}

	/// <summary>
	/// Each set bit adds its source once, in fixed order, with "::" after every accepted value,
	/// e.g. bits 2 and 1 give "MAC::NAME::"; Trim removes only whitespace, so the trailing "::"
	/// stays. The motherboard serial uses IsValidIdentifier1 while all other sources use
	/// IsValidIdentifier2.
	/// </summary>
	public string GetUniqueCombinedSystemIdentifier(int licenseBinding)
	{
		string text = string.Empty;
		string text2 = string.Empty;
		if (QlmLicense.IsFlagSet(licenseBinding, 16))
		{
			text = GetSMBiosUUID();
			if (IsValidIdentifier2(text))
			{
				text2 = text2 + text + "::";
			}
		}
		if (QlmLicense.IsFlagSet(licenseBinding, 8))
		{
			text = GetMotherBoardSerialNumber();
			if (IsValidIdentifier1(text))
			{
				text2 = text2 + text + "::";
			}
		}
		if (QlmLicense.IsFlagSet(licenseBinding, 64))
		{
			text = GetSystemEnclosureSerialNumber();
			if (IsValidIdentifier2(text))
			{
				text2 = text2 + text + "::";
			}
		}
		if (QlmLicense.IsFlagSet(licenseBinding, 128))
		{
			text = GetBIOSSerialNumber();
			if (IsValidIdentifier2(text))
			{
				text2 = text2 + text + "::";
			}
		}
		if (QlmLicense.IsFlagSet(licenseBinding, 256))
		{
			text = GetComputerSystemSerialNumber();
			if (IsValidIdentifier2(text))
			{
				text2 = text2 + text + "::";
			}
		}
		if (QlmLicense.IsFlagSet(licenseBinding, 4))
		{
			text = GetFirstVolumeSerialNumber();
			if (IsValidIdentifier2(text))
			{
				text2 = text2 + text + "::";
			}
		}
		if (QlmLicense.IsFlagSet(licenseBinding, 2))
		{
			text = GetFirstMACAddress();
			if (IsValidIdentifier2(text))
			{
				text2 = text2 + text + "::";
			}
		}
		if (QlmLicense.IsFlagSet(licenseBinding, 1))
		{
			text = GetMachineName();
			if (IsValidIdentifier2(text))
			{
				text2 = text2 + text + "::";
			}
		}
		return text2.Trim();
	}

	public string GetUniqueSystemIdentifier2()
	{
		string decisionLog;
		return GetUniqueSystemIdentifierEx2(out decisionLog);
	}

	public string GetUniqueSystemIdentifierEx2(out string decisionLog)
	{
		return GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding.All, out decisionLog);
	}

	/// <summary>
	/// Tries sources in the same priority as GetUniqueSystemIdentifier1 but only those whose flag
	/// is set, validating with IsValidIdentifier2 and recording each acceptance or rejection in
	/// decisionLog.
	/// </summary>
	public string GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding combinedLicenseBinding, out string decisionLog)
	{
		string text2 = string.Empty;
		decisionLog = string.Empty;
		StringBuilder stringBuilder = new StringBuilder();
		try
		{
			int binding = (int)combinedLicenseBinding;
			// Flag 512 gates the container check, 16 the VM UUID, 8 motherboard, 64 enclosure, 128
			// BIOS, 256 computer system, 4 first volume, 2 first MAC and 1 machine name.
			if (QlmLicense.IsFlagSet(binding, 512))
			{
				if (RunningInDockerContainer())
				{
					text2 = GetMachineName();
					if (!string.IsNullOrEmpty(text2))
					{
						stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Using DockerContainer SN: {0}. ", text2);
						return text2;
					}
				}
				else
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Not running in DockerContainer. ");
				}
			}
			if (QlmLicense.IsFlagSet(binding, 16))
			{
				if (RunningOnVM())
				{
					text2 = GetSMBiosUUID();
					if (!IsValidIdentifier2(text2))
					{
						stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: VM BIOS UUID rejected: {0}. ", text2);
					}
					else
					{
						stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Detected VM - Extracted BiosUUID: {0}. ", text2);
						return text2;
					}
				}
				else
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Not running in VM. ");
				}
			}
			if (QlmLicense.IsFlagSet(binding, 8))
			{
				text2 = GetMotherBoardSerialNumberEx(out string text3);
				if (!IsValidIdentifier2(text2))
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Motherboard SN rejected: {0}. Error: {1}", text2, text3);
				}
				else
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted Motherboard SN: {0}.", text2);
					return text2;
				}
			}
			if (QlmLicense.IsFlagSet(binding, 64))
			{
				text2 = GetSystemEnclosureSerialNumberEx(out string text4);
				if (!IsValidIdentifier2(text2))
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: System Enclosure SN rejected: {0}. Error: {1}", text2, text4);
				}
				else
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted System Enclosure SN: {0}. ", text2);
					return text2;
				}
			}
			if (QlmLicense.IsFlagSet(binding, 128))
			{
				text2 = GetBIOSSerialNumberEx(out string text5);
				if (!IsValidIdentifier2(text2))
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: BIOD SN rejected: {0}. Error: {1}", text2, text5);
				}
				else
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted BIOS SN: {0}. ", text2);
					return text2;
				}
			}
			if (QlmLicense.IsFlagSet(binding, 256))
			{
				text2 = GetComputerSystemSerialNumberEx(out string text6);
				if (!IsValidIdentifier2(text2))
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Computer System SN rejected: {0}. Error: {1} ", text2, text6);
				}
				else
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer System SN: {0}. ", text2);
					return text2;
				}
			}
			if (QlmLicense.IsFlagSet(binding, 4))
			{
				text2 = GetFirstVolumeSerialNumber();
				if (!IsValidIdentifier2(text2))
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: First Volume SN rejected: {0}. ", text2);
				}
				else
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Volume SN: {0}. ", text2);
					return text2.Trim();
				}
			}
			if (QlmLicense.IsFlagSet(binding, 2))
			{
				text2 = GetFirstMACAddress();
				if (!IsValidIdentifier2(text2))
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: First MAC address rejected: {0}. ", text2);
				}
				else
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted First Mac Address: {0}. ", text2);
					return text2.Trim();
				}
			}
			// The machine name is logged as rejected when invalid but still returned; if flag 1 is
			// clear, the result is the last rejected value or empty.
			if (QlmLicense.IsFlagSet(binding, 1))
			{
				text2 = GetMachineName();
				if (!IsValidIdentifier2(text2))
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Computer Name rejected: {0}. ", text2);
				}
				else
				{
					stringBuilder.AppendFormat("GetUniqueSystemIdentifier2: Extracted Computer Name: {0}. ", text2);
				}
			}
			return text2.Trim();
		}
		finally
		{
			// Running in finally fills decisionLog on every early return as well as on the final
			// one.
			decisionLog = stringBuilder.ToString();
		}
	}

	public bool IsRunningAsUwp()
	{
		return false;
	}

	/// <summary>
	/// Folds major and minor into one number, e.g. version 6.2 becomes 6.2 and is above the 6.1
	/// limit, while 6.1 and any lower version give true.
	/// </summary>
	private bool IsWindows7OrLower
	{
		get
		{
			Version version = Environment.OSVersion.Version;
			int major = version.Major;
			int minor = version.Minor;
			double num = (double)major + (double)minor / 10.0;
			return num <= 6.1;
		}
	}

	/// <summary>
	/// Appends to the prefix list as given; since prefixes are compared with the lowercased
	/// identifier, they take effect when supplied in lower case.
	/// </summary>
	public void AddInvalidUniqueSystemIdentifiers(string identifier)
	{
		if (string.IsNullOrEmpty(identifier))
		{
			return;
		}
		try
		{
			invalidUniqueSystemIdentifiersStartsWith1.Add(identifier);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Parses the environment variable with bool.Parse, which accepts "true" or "false" in any
	/// case; a missing or unparsable value means false.
	/// </summary>
	public bool RunningInDockerContainer()
	{
		bool result = false;
		string environmentVariable = Environment.GetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER");
		if (!string.IsNullOrEmpty(environmentVariable))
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

	public bool IsInSubnet(string ipAddress, string subnetMask)
	{
		bool result = false;
		try
		{
			IPAddress iPAddress = IPAddress.Parse(ipAddress);
			IPAddress iPAddress2 = IPAddress.Parse(subnetMask.Split('/')[0]);
			int num = int.Parse(subnetMask.Split('/')[1]);
			byte[] addressBytes = iPAddress.GetAddressBytes();
			byte[] addressBytes2 = iPAddress2.GetAddressBytes();
			if (addressBytes.Length != addressBytes2.Length)
			{
				throw new ArgumentException("Length of IP address and subnet mask do not match.");
			}
			int num2 = num / 8;
			int num3 = num % 8;
			for (int num4 = 0; num4 < num2; num4++)
			{
				if (addressBytes[num4] != addressBytes2[num4])
				{
					return false;
				}
			}
			if (num3 > 0)
			{
				// Subtraction binds tighter than the shift, so this is 255 << (8 - bits); only the
				// low byte of the result matters after the AND with a byte.
				int num5 = 255 << 8 - num3;
				if ((addressBytes[num2] & num5) != (addressBytes2[num2] & num5))
				{
					return false;
				}
			}
			result = true;
		}
		catch
		{
		}
		return result;
	}

	/// <summary>
	/// Returns the whole response body as text, or empty on any network or read error.
	/// </summary>
	private string DownloadWebPage(string url)
	{
		try
		{
			WebClient webClient = new WebClient();
			using Stream stream = webClient.OpenRead(url);
			using StreamReader streamReader = new StreamReader(stream);
			return streamReader.ReadToEnd();
		}
		catch (Exception)
		{
		}
		return string.Empty;
	}

	/// <summary>
	/// Builds "serviceUrl/ipAddress?access_key=apiKey", hands back the raw body through json and
	/// returns country_code only when the parsed JSON has success set to true; a missing field or
	/// parse error gives empty.
	/// </summary>
	public string GetGeographicLocation(string serviceUrl, string ipAddress, string apiKey, out string json)
	{
		string text = default(string);
		json = string.Empty;
		if (!string.IsNullOrEmpty(serviceUrl) && !string.IsNullOrEmpty(ipAddress))
		{
			try
			{
				text = $"{serviceUrl}/{ipAddress}?access_key={apiKey}";
				json = DownloadWebPage(text);
				if (!string.IsNullOrEmpty(json))
				{
					JsonNode jsonNode = JsonNode.Parse(json);
					if (jsonNode != null && (bool)jsonNode["success"])
					{
						string text2 = jsonNode["country_code"].ToString();
						return text2;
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
