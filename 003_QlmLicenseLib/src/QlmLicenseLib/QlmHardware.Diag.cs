// Members of QlmLicenseLib.QlmHardware that the diagnostics window (QlmDiagTool/HardwareForm.cs) reads and no copy
// of the class holds; written from that caller in the manner of the class: WMI and the registry on Windows, and an
// empty value elsewhere or when they fail. The window's other readings use the members that stand (GetOperatingSystem,
// GetMACAddresses...).
using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;

namespace QlmLicenseLib
{
  public partial class QlmHardware
  {
    /// <summary>The version of the operating system (Win32_OperatingSystem.Version).</summary>
    public string OSVersion => GetFirstWmiValue(WQL_SELECT_OPERATING_SYSTEM, "Version");

    /// <summary>The serial number of the first disk drive (Win32_DiskDrive.SerialNumber).</summary>
    public string DiskId => GetFirstWmiValue("SELECT * FROM Win32_DiskDrive", WQL_SERIAL_NUMBER);

    /// <summary>The GUID that Windows gives the machine at setup (HKLM\SOFTWARE\Microsoft\Cryptography).</summary>
    public string MachineGuid
    {
      get
      {
        if (OperatingSystem.IsWindows() == false)
        {
          return string.Empty;
        }

        try
        {
          using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
          {
            return key?.GetValue("MachineGuid") as string ?? string.Empty;
          }
        }
        catch { }
        return string.Empty;
      }
    }

    /// <summary>
    /// The identity of the Docker container the process runs in: the machine name, as the system identifiers of this
    /// class take it; empty outside a container.
    /// </summary>
    public string DockerId => RunningInDockerContainer() ? GetMachineName() : string.Empty;

    /// <summary>The first IPv4 address of a network interface that is up, other than the loopback.</summary>
    public string IpAddress
    {
      get
      {
        try
        {
          foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
          {
            if (adapter.OperationalStatus != OperationalStatus.Up || adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
            {
              continue;
            }

            foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
            {
              if (address.Address.AddressFamily == AddressFamily.InterNetwork)
              {
                return address.Address.ToString();
              }
            }
          }
        }
        catch { }
        return string.Empty;
      }
    }

    /// <summary>The serial number of the volume Windows boots from; bootVolume is its drive letter.</summary>
    public string GetDiskBootVolumeSerial(out string bootVolume)
    {
      return GetFlaggedVolumeSerial("BootVolume", out bootVolume);
    }

    /// <summary>The serial number of the system volume; systemVolume is its drive letter.</summary>
    public string GetDiskSystemVolumeSerial(out string systemVolume)
    {
      return GetFlaggedVolumeSerial("SystemVolume", out systemVolume);
    }

    // The first Win32_Volume whose flag property is true: its serial number (as hexadecimal, the way volume serials
    // are shown) and its drive letter.
    private string GetFlaggedVolumeSerial(string flagProperty, out string driveLetter)
    {
      driveLetter = string.Empty;
      if (OperatingSystem.IsWindows() == false)
      {
        return string.Empty;
      }

      try
      {
        foreach (ManagementObject volume in new ManagementObjectSearcher(WQL_ROOT_CIMV2, "SELECT * FROM Win32_Volume WHERE " + flagProperty + " = TRUE").Get())
        {
          driveLetter = GetWMIObjectValueStr(volume, "DriveLetter");
          object serial = volume["SerialNumber"];
          return serial == null ? string.Empty : Convert.ToUInt32(serial).ToString("X8");
        }
      }
      catch { }
      return string.Empty;
    }

    private string GetFirstWmiValue(string query, string propertyName)
    {
      if (OperatingSystem.IsWindows() == false)
      {
        return string.Empty;
      }

      try
      {
        foreach (ManagementObject wmiObject in new ManagementObjectSearcher(WQL_ROOT_CIMV2, query).Get())
        {
          string value = GetWMIObjectValueStr(wmiObject, propertyName).Trim();
          if (!string.IsNullOrEmpty(value))
          {
            return value;
          }
        }
      }
      catch { }
      return string.Empty;
    }
  }
}
