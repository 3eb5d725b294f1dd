/*
 * Collects identifying data for each disk drive on Windows through WMI. A first query over
 * Win32_DiskDrive builds one record per drive with its model, interface type and device ID. A
 * second query over Win32_PhysicalMedia then fills in serial numbers by matching each medium's Tag
 * to a drive's device ID. Off Windows the fetch returns null, not an empty list.
 */
using System;
using System.Collections.Generic;
using System.Management;

/// <summary>
/// Model class for physical disk identification
/// </summary>
internal class PhysicalDiskInfo
{
    public string Model { get; set; }

    public string InterfaceType { get; set; }

    public string SerialNumber { get; set; }

    public string DeviceId { get; set; }

    /// <summary>
    /// Returns null off Windows. Otherwise it returns one entry per Win32_DiskDrive row, and the
    /// list is empty when no drives are reported.
    /// </summary>
    private static List<PhysicalDiskInfo> FetchInfo()
    {
        if (!OperatingSystem.IsWindows()) return null;

        List<PhysicalDiskInfo> retList = new List<PhysicalDiskInfo>();
        using ManagementObjectSearcher theSearcher = new ManagementObjectSearcher("SELECT InterfaceType, Model, DeviceID FROM Win32_DiskDrive");
        using ManagementObjectCollection driveCol = theSearcher.Get();

        foreach (ManagementObject currentObj in driveCol)
        using (currentObj)
        {
            PhysicalDiskInfo theItem = new PhysicalDiskInfo();
            theItem.InterfaceType = currentObj["InterfaceType"].ToString();
            theItem.Model = currentObj["Model"].ToString();
            theItem.DeviceId = currentObj["DeviceID"].ToString();

            retList.Add(theItem);
        }

        using ManagementObjectSearcher mediaSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
        using ManagementObjectCollection diskCol = mediaSearcher.Get();

        // A drive with no matching medium keeps the marker written on the last mismatch. If the
        // media collection is empty, SerialNumber stays null.
        foreach (PhysicalDiskInfo item in retList)
        {
            foreach (ManagementObject theDisk in diskCol)
            using (theDisk)
            {
                String currentTag = theDisk["Tag"].ToString();
                if (currentTag == item.DeviceId)
                {
                    Object theSerial = theDisk["SerialNumber"];

                    // A null or empty serial, or one whose first character is 0x1F, becomes
                    // "None". Any other value is trimmed of surrounding whitespace.
                    if (theSerial == null || theSerial.ToString() == String.Empty || theSerial.ToString()[0] == Convert.ToChar(0x1F))
                        item.SerialNumber = "None";
                    else
                        item.SerialNumber = theSerial.ToString().Trim();

                    // Stopping here keeps the later, non-matching media from overwriting the
                    // serial just found with the marker.
                    break;
                }
                else
                {
                    item.SerialNumber = "No Physical Media Found.";
                }
            }
        }
        return retList;
    }
}
