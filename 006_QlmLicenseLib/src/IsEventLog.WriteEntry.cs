// IsEventLog.WriteEntry, as its callers call it (LicenseActivator of part 005): writes through WriteEvent.
using System.Diagnostics;

public partial class IsEventLog
{
	public bool WriteEntry(string message, EventLogEntryType entryType, int eventId)
	{
		return WriteEvent(message, entryType, eventId, string.Empty);
	}
}
