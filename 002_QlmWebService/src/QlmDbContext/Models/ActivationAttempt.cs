/*
 * Plain record of an activation attempt: key, computer name and id, and an optional date.
 */
using System;

namespace QlmDbContext.Models;

public class ActivationAttempt
{
    public int Id { get; set; }

    public string? ActivationKey { get; set; }

    public string? ComputerName { get; set; }

    public string? ComputerId { get; set; }

    public DateTime? ActivationDate { get; set; }
}
