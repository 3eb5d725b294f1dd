/*
 * Builds one string of MAC addresses by running a WMI query over network adapters, keeping some of
 * the returned objects and joining their address values in sorted order. GetMACAddresses gets its
 * adapter queue from GetNetworkAdapters, which caches it in m_qwAdapters until a forced refresh.
 * Whether an adapter is kept depends on the status number from WMIGetNetConnectionStatus, tested
 * by WMIIsConnected. Failures are written to IsApp.m_evtLog instead of being thrown.
 */
using System;
using System.Collections;
using System.Management;
using System.Collections.Generic;
using System.Text;

namespace IsUtils
{
  public class IsMAC
  {
    private const string CLASS_NAME = "IsMAC";

    /// <summary>
    /// Cache shared by both public methods. Callers get this same instance, and a refresh clears it
    /// in place, so a queue held from an earlier call changes too.
    /// </summary>
    private Queue m_qwAdapters;

    private string WMI_CLASS_NETWORK_ADAPTERS = StringResources.GetString(44472);

    // Gets the network adapters
    public Queue GetNetworkAdapters(bool bForce)
    {
      // A cached queue is reused only when it holds at least one adapter, so an empty queue makes
      // every call query again.
      if (m_qwAdapters != null && m_qwAdapters.Count != 0 && !bForce)
        return m_qwAdapters;

      try
      {
        ManagementObjectSearcher mgmtObjectSearch =
          new ManagementObjectSearcher(
            new SelectQuery(WMI_CLASS_NETWORK_ADAPTERS));

        if (m_qwAdapters == null)
          m_qwAdapters = new Queue();
        else // Adapters refreshed
          m_qwAdapters.Clear();

        foreach (ManagementObject mgmtObject in mgmtObjectSearch.Get())
        {
          string sManufacturer = null;
          string sProductName = null;
          bool bInclude = false;
          ushort netConnectionStatus;

          sManufacturer = (string)mgmtObject.GetPropertyValue(StringResources.GetString(38052));
          sProductName = (string)mgmtObject.GetPropertyValue(StringResources.GetString(36052));

          // An adapter is queued when WMIIsConnected rejects its status or when its product name
          // contains the resource string; either test alone is enough. An exception thrown out of
          // the status lookup ends the whole loop, but adapters already queued are kept.
          netConnectionStatus = WMIGetNetConnectionStatus(mgmtObject);
          if (!WMIIsConnected(netConnectionStatus))
            bInclude = true;

          if (sProductName != null && sProductName.IndexOf(StringResources.GetString(36032)) != -1)
            bInclude = true;
          if (bInclude)
          {
            IsApp.m_evtLog.WriteInformation(string.Format(StringResources.GetString(36036), sManufacturer, sProductName), 365, StringResources.GetString(36084));
            m_qwAdapters.Enqueue(mgmtObject);
          }
        }
      }
      catch (Exception ex)
      {
        IsApp.m_evtLog.WriteException(ex, 370, StringResources.GetString(36084));
      }
      // Returns null if an exception occurs before the queue is first created; otherwise returns
      // the queue as filled so far.
      return m_qwAdapters;
    }

    // Returns the MAC addresses of certain adapters joined by a separator
    public string GetMACAddresses()
    {
      SortedList slMACAddr = null;
      IEnumerator enumMgmtObjects = null;
      string sMACAddress;
      string sMACAddresses = string.Empty;

      try
      {
        Queue _qwAdapters = GetNetworkAdapters(false);
        // Keys compare case-insensitively, so addresses that differ only in letter case count
        // once, keeping the first spelling, and the entries stay in ascending order.
        slMACAddr = new SortedList(new CaseInsensitiveComparer(), _qwAdapters.Count);
        enumMgmtObjects = _qwAdapters.GetEnumerator();
        enumMgmtObjects.Reset();
        while (enumMgmtObjects.MoveNext())
        {
          ManagementObject mgmtObject = (ManagementObject)enumMgmtObjects.Current;

          try
          {
            string sDescription = (string)mgmtObject.GetPropertyValue(StringResources.GetString(35857));
            // A null address makes Length throw; the inner catch logs it and the loop goes on to
            // the next adapter.
            sMACAddress = (string)mgmtObject.GetPropertyValue(StringResources.GetString(35894));
            if (sMACAddress.Length > 0)
            {
              if (!slMACAddr.ContainsKey(sMACAddress))
                slMACAddr.Add(sMACAddress, sMACAddress);
              else
                IsApp.m_evtLog.WriteInformation(
                  string.Format(StringResources.GetString(35873), sMACAddress),
                  395,
                  StringResources.GetString(36804));
            }
            else
            {
              IsApp.m_evtLog.WriteInformation(
                string.Format(StringResources.GetString(36840), sDescription),
                400,
                StringResources.GetString(36804));
            }
          }
          catch (Exception ex)
          {
            IsApp.m_evtLog.WriteException(ex, 405, StringResources.GetString(36804));
          }
        }

        // The separator goes only between entries: keys "b1" and "A2" give "A2", then the
        // separator, then "b1". With no adapters the result is the empty string.
        for (int i = 0; i < slMACAddr.Count; i++)
        {
          if (i > 0)
            sMACAddresses = string.Concat(sMACAddresses, StringResources.GetString(33575));
          sMACAddresses = string.Concat(sMACAddresses, (string)slMACAddr.GetByIndex(i));
        }
      }
      catch (Exception ex)
      {
        IsApp.m_evtLog.WriteException(ex, 420, StringResources.GetString(36804));
      }

      return sMACAddresses;
    }

    public const int NET_CONNECTION_STATUS_DISCONNECTED = 0;
    public const int NET_CONNECTION_STATUS_CONNECTED = 2;
    public const int NET_CONNECTION_STATUS_DISCONNECTING = 3;
    public const int NET_CONNECTION_STATUS_HW_NOT_PRESENT = 4;
    public const int NET_CONNECTION_STATUS_HW_DISABLED = 5;
    public const int NET_CONNECTION_STATUS_HW_MALFUNCTION = 6;
    public const int NET_CONNECTION_STATUS_MEDIA_DISCONNECTED = 7;
    public const int NDIS_MEDIA_CONNECT_STATUS_PLUGGED_IN = 0;
    public const int NDIS_MEDIA_CONNECT_STATUS_UNPLUGGED = 1;


    /// <summary>
    /// Returns false only for 0, 4, 5, 6 and 7, so any other value, such as 1, counts as connected.
    /// The ushort argument widens to UInt32.
    /// </summary>
    private bool WMIIsConnected(UInt32 mediaConnectState)
    {
      return
        mediaConnectState != NET_CONNECTION_STATUS_DISCONNECTED &&
        mediaConnectState != NET_CONNECTION_STATUS_HW_NOT_PRESENT &&
        mediaConnectState != NET_CONNECTION_STATUS_HW_DISABLED &&
        mediaConnectState != NET_CONNECTION_STATUS_HW_MALFUNCTION &&
        mediaConnectState != NET_CONNECTION_STATUS_MEDIA_DISCONNECTED;
    }

    public static ushort WMIGetNetConnectionStatus(ManagementObject mgmtObject)
    {
      bool bPhysical = false;
      UInt32 deviceID = 0;
      ushort netConnectionStatus = 0;
      string sDescription;

      // This read is outside the try, so a failure here reaches the caller instead of being logged
      // here.
      sDescription = (string)mgmtObject.GetPropertyValue(StringResources.GetString(33504));
      try
      {
        // A value of 22 returns 5 at once, which WMIIsConnected rejects, and the closing log entry
        // is skipped.
        if ((UInt32)mgmtObject.GetPropertyValue(StringResources.GetString(33442)) == 22)
          return 5;

        if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT && System.Environment.OSVersion.Version.Major >= 5)
        {
          netConnectionStatus = (UInt16)mgmtObject.GetPropertyValue(StringResources.GetString(33353));
        }
        else
        {
          // On older platforms the status comes from a second object matched by description: a
          // true flag with a zero ID gives 2, anything else gives 0, and no match leaves 0.
          ManagementObject mgmtNicConfig = PelreBex.IsWMIUtils.GetManagementObject(StringResources.GetString(33405), StringResources.GetString(33382), StringResources.GetString(33342), sDescription);
          if (mgmtNicConfig != null)
          {
            bPhysical = (bool)mgmtNicConfig.GetPropertyValue(StringResources.GetString(48630));

            deviceID = (UInt32)mgmtNicConfig.GetPropertyValue(StringResources.GetString(48541));
            if (bPhysical && deviceID == 0)
              netConnectionStatus = NET_CONNECTION_STATUS_CONNECTED;
            else
              netConnectionStatus = NET_CONNECTION_STATUS_DISCONNECTED;
          }
        }
      }
      catch (Exception ex)
      {
        // After a failure the status keeps its last value, 0 if nothing was assigned, and it is
        // still logged and returned.
        IsApp.m_evtLog.WriteException(ex, StringResources.GetString(48516), 310, StringResources.GetString(48550));
      }

      IsApp.m_evtLog.WriteInformation(
        string.Format(StringResources.GetString(48476), sDescription, netConnectionStatus), 315, StringResources.GetString(48550));
      return netConnectionStatus;
    }
  }
}
