/*
 * Plain record of a computer entry, holding key and machine identifiers plus a reason string, with
 * no logic.
 */
using System;

namespace QlmDbContext.Models;

public partial class IllegalComputer
{
    public long Id { get; set; }

    public int? UserId { get; set; }

    public string ActivationKey { get; set; }

    public string ComputerKey { get; set; }

    public string ComputerId { get; set; }

    /// <summary>
    /// Non-nullable, so an unset value reads as DateTime.MinValue.
    /// </summary>
    public DateTime LastAccessedDate { get; set; }

    public string QlmVersion { get; set; }

    public string ComputerName { get; set; }

    public string Ipaddress { get; set; }

    public string Reason { get; set; }
}
