/*
 * Plain record of one logged event, with settable properties and no logic, so other declarations
 * of the partial class may add members.
 */
using System;

namespace QlmDbContext.Models;

public partial class EventLog
{
    public int Id { get; set; }

    public string Source { get; set; }

    public long? EventId { get; set; }

    public int? Type { get; set; }

    /// <summary>
    /// Nullable, so an event may carry no timestamp.
    /// </summary>
    public DateTime? LoggedDate { get; set; }

    public string Category { get; set; }

    public string User { get; set; }

    public string Details { get; set; }
}
