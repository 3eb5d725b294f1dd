/*
 * Mutable data holder with no logic: node and computer names, activation date, offline flag with
 * start date and duration, and one extra string.
 */
using System;

namespace QlmLicenseLib;

public class NodeInfo
{
    public string NodeName { get; set; }
    public string ComputerName { get; set; }
    public DateTime ActivationDate { get; set; }
    public bool Offline { get; set; }
    public DateTime OfflineStartDate { get; set; }
    public int OfflineDuration { get; set; }
    public string UserData1 { get; set; }
}
