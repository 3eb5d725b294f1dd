/*
 * Holds one node's details as a mutable record: names, an activation date, an offline flag with
 * its start date and duration, and a user data string, each property reading or writing its
 * backing field with no checks.
 */
using System;

namespace QlmLicenseLib;

public class NodeInfo
{
    private string _nodeName;

    private string _computerName;

    private DateTime _activationDate;

    private bool _offline;

    /// <summary>
    /// Unset dates stay DateTime.MinValue, and nothing ties this date to the offline flag.
    /// </summary>
    private DateTime _offlineStartDate;

    /// <summary>
    /// Any int is accepted, zero and negative values included.
    /// </summary>
    private int _offlineDuration;

    private string _userData1;

    public string NodeName
    {
        get { return _nodeName; }
        set { _nodeName = value; }
    }

    public string ComputerName
    {
        get { return _computerName; }
        set { _computerName = value; }
    }

    public DateTime ActivationDate
    {
        get { return _activationDate; }
        set { _activationDate = value; }
    }

    public bool Offline
    {
        get { return _offline; }
        set { _offline = value; }
    }

    public DateTime OfflineStartDate
    {
        get { return _offlineStartDate; }
        set { _offlineStartDate = value; }
    }

    public int OfflineDuration
    {
        get { return _offlineDuration; }
        set { _offlineDuration = value; }
    }

    public string UserData1
    {
        get { return _userData1; }
        set { _userData1 = value; }
    }
}
