// Missing class of the project's own, written from its caller (the fingerprint report, Program.cs of this part).
// The machine's identifiers come from QlmHardware (the library's computer-id code) where it reads them; the other
// parts are read the way QlmHardware reads its own: WMI on Windows, nothing elsewhere, except what .NET reports
// on every system (processor count and bits, available memory).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using QlmLicenseLib;

namespace QlmFingerPrintLib
{
	public static class QlmFingerPrint
	{
		/// <summary>The format tag of the fingerprints this class makes (the parts in the order of FingerPrint).</summary>
		public const string FingerPrintFormat = "FP1";

		/// <summary>Upper-case hex SHA-256 of the UTF-8 text; empty for null.</summary>
		public static string GenerateHash(string text)
		{
			if (text == null)
				return string.Empty;
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
		}

		/// <summary>The memory, disk and BIOS parts; their transposition for the user names and its hash.</summary>
		public static SystemIdPart GenerateSystemIdParts(string[] userNames)
		{
			SystemIdPart sip = new SystemIdPart
			{
				ramSlotNumber = Wmi("Win32_PhysicalMemory", "DeviceLocator"),
				ramCapacity = Wmi("Win32_PhysicalMemory", "Capacity"),
				ramClockSpeed = Wmi("Win32_PhysicalMemory", "Speed"),
				ramFormFactor = Wmi("Win32_PhysicalMemory", "FormFactor"),
				ramMemoryType = Wmi("Win32_PhysicalMemory", "SMBIOSMemoryType"),
				ramSerialNumber = Wmi("Win32_PhysicalMemory", "SerialNumber"),
				ramManufacturer = Wmi("Win32_PhysicalMemory", "Manufacturer"),
				hddCapacity = Wmi("Win32_DiskDrive", "Size"),
				biosManufacturer = Wmi("Win32_BIOS", "Manufacturer"),
			};
			string[] parts = { sip.ramSlotNumber, sip.ramCapacity, sip.ramClockSpeed, sip.ramFormFactor, sip.ramMemoryType,
				sip.ramSerialNumber, sip.ramManufacturer, sip.hddCapacity, sip.biosManufacturer };
			sip.transpositionString = Transpose(parts, userNames);
			sip.hashValue = GenerateHash(sip.transpositionString);
			return sip;
		}

		/// <summary>The machine's fingerprint parts, and the hash over them and the user names.</summary>
		public static FingerPrint GenerateFingerPrint(string[] userNames)
		{
			QlmHardware hw = new QlmHardware();
			string macs = hw.GetMACAddresses();
			FingerPrint fp = new FingerPrint
			{
				fingerPrintFormat = FingerPrintFormat,
				fpOperatingSystem = hw.GetOperatingSystem(),
				fpCpuName = Wmi("Win32_Processor", "Name"),
				fpVideoAdapterName = Wmi("Win32_VideoController", "Name"),
				fpSystemGuids = hw.GetSMBiosUUID(),
				fpSystemSerialNumber = hw.GetComputerSystemSerialNumber(),
				fpProcessorID = hw.GetCPUIDs_Obsolete(),
				fpProcessorManufacturer = Wmi("Win32_Processor", "Manufacturer"),
				fpMACAddress = hw.GetFirstMACAddress(),
				fpSDSerialNumber = hw.GetUSBSerialNumber(),
				fpDiskDriveSerial = Wmi("Win32_DiskDrive", "SerialNumber"),
				fpVolumeSerial = hw.GetFirstVolumeSerialNumber(),
				fpMACAddress2 = macs,
				fpMotherboardSerial = hw.GetMotherBoardSerialNumber(),
				fpMotherboardModel = Wmi("Win32_BaseBoard", "Product"),
				fpMotherboardManufacturer = Wmi("Win32_BaseBoard", "Manufacturer"),
				fpAvailableRAM = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes.ToString(),
				fpProcessorCount = Environment.ProcessorCount.ToString(),
				fpProcessorBits = Environment.Is64BitOperatingSystem ? "64" : "32",
				fpProcessorCores = Wmi("Win32_Processor", "NumberOfCores"),
				fpProcessorSpeed = Wmi("Win32_Processor", "MaxClockSpeed"),
				fpTotalNumberOfPhysicalProcessors = Wmi("Win32_ComputerSystem", "NumberOfProcessors"),
			};
			string[] parts = { fp.fpOperatingSystem, fp.fpCpuName, fp.fpVideoAdapterName, fp.fpSystemGuids, fp.fpSystemSerialNumber,
				fp.fpProcessorID, fp.fpProcessorManufacturer, fp.fpMACAddress, fp.fpSDSerialNumber, fp.fpDiskDriveSerial,
				fp.fpVolumeSerial, fp.fpMACAddress2, fp.fpMotherboardSerial, fp.fpMotherboardModel, fp.fpMotherboardManufacturer,
				fp.fpAvailableRAM, fp.fpProcessorCount, fp.fpProcessorBits, fp.fpProcessorCores, fp.fpProcessorSpeed,
				fp.fpTotalNumberOfPhysicalProcessors };
			fp.hashValue = GenerateHash(string.Join("|", userNames ?? new string[0]) + "|" + string.Join("|", parts));
			return fp;
		}

		/// <summary>
		/// The parts joined by '|' in an order that depends on the user names: each part goes to the position given
		/// by the byte of the names' hash at its index.
		/// </summary>
		private static string Transpose(string[] parts, string[] userNames)
		{
			byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("|", userNames ?? new string[0])));
			IEnumerable<string> ordered = parts.Select((p, i) => (p, k: key[i % key.Length], i))
				.OrderBy(t => t.k).ThenBy(t => t.i).Select(t => t.p ?? string.Empty);
			return string.Join("|", ordered);
		}

		/// <summary>The property of every instance of the WMI class, joined by ';' (Windows only; empty elsewhere).</summary>
		private static string Wmi(string wmiClass, string property)
		{
			if (!OperatingSystem.IsWindows())
				return string.Empty;
			try
			{
				List<string> values = new List<string>();
				using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
				{
					foreach (ManagementObject obj in searcher.Get())
					{
						object value = obj[property];
						if (value != null)
							values.Add(value.ToString().Trim());
					}
				}
				return string.Join(";", values);
			}
			catch
			{
				return string.Empty;
			}
		}
	}

	public static class QlmUtilities
	{
		/// <summary>Whether the process runs with administrator (root) rights.</summary>
		public static bool IsAdministrator()
		{
			return Environment.IsPrivilegedProcess;
		}
	}

	public static class PreFix
	{
		/// <summary>The application id with its prefix: the fingerprint tool's name before the entry assembly's name.</summary>
		public static string preFixPlusAppId = "QlmFingerPrint." + (System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? string.Empty);
	}
}
