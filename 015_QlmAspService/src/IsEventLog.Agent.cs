// Written for the build: the event-log calls of part 015's agent and scheduled-task classes
// (LogVerbose, LogInformation, LogWarning, LogException, WriteEntry with an event id and module), a piece of
// IsEventLog that writes through its Write* methods of the same level.
using System;

public partial class IsEventLog
{
	public bool LogVerbose(string message, int eventID, string module)
	{
		return WriteInformation(message, eventID, module);
	}

	public bool LogInformation(string message, int eventID, string module)
	{
		return WriteInformation(message, eventID, module);
	}

	public bool LogWarning(string message, int eventID, string module)
	{
		return WriteWarning(message, eventID, module);
	}

	public bool LogException(Exception e, int eventID, string module)
	{
		return WriteException(e, eventID, module);
	}

	public bool LogException(Exception e, string comment, int eventID, string module)
	{
		return WriteException(e, comment, eventID, module);
	}

	public bool WriteEntry(string message, int eventID, string module)
	{
		return WriteInformation(message, eventID, module);
	}

	public bool WriteEntry(Exception e, string comment, int eventID, string module)
	{
		return WriteException(e, comment, eventID, module);
	}
}
