/*
 * Routes log messages to System.Diagnostics.Trace (and through it to any registered listeners,
 * including an optional file listener) and optionally to the Windows event log. An int of
 * ELogLevel bit flags is mapped onto a TraceSwitch, which each public Write method checks before
 * passing the message on. Exception messages are first flattened by WriteExceptionEvent;
 * everything then goes through WriteEvent, which writes one trace line and, when an EventLog
 * object is held, an event entry. Outputs are attached after construction by setting LogToFile and
 * LogToNTEventLog. Failures are not thrown: they set IsError and Error, which each write resets
 * first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

public class IsEventLog: IDisposable
{
	/// <summary>
	/// Bit flags combined into the int passed as the log level, so 3 means Error and Warning.
	/// </summary>
	public enum ELogLevel
	{
		None = 0x0,
		Error = 0x1,
		Warning = 0x2,
		Information = 0x4
	}

	private string error;

	private bool isError;

	private int logLevel;

	private string eventLogName;

	private string logFilename;

	private string applicationName;

	private EventLog eventLog;

	private bool logToFile;

	private TraceSwitch traceSwitch;

	private TextWriterTraceListener fileListener;

	private EventLogTraceListener eventLogListener;

	private const string DefaultLogFileName = "C:\\pb2.log";

	public string Error
	{
		get
		{
			return this.error;
		}
		set
		{
			this.error = value;
		}
	}

	public bool IsError
	{
		get
		{
			return this.isError;
		}
		set
		{
			this.isError = value;
		}
	}

	/// <summary>
	/// The highest enabled flag wins because each later check overwrites the switch level: 3 gives
	/// Warning, 5 gives Verbose, and 0 gives Off. TraceSwitch levels are cumulative, so a level of
	/// 4 alone also lets errors and warnings through.
	/// </summary>
	public int LogLevel
	{
		get
		{
			return this.logLevel;
		}
		set
		{
			this.logLevel = value;
			this.traceSwitch.Level = TraceLevel.Off;
			if (IsLevelEnabled(this.logLevel, ELogLevel.Error))
			{
				this.traceSwitch.Level = TraceLevel.Error;
			}
			if (IsLevelEnabled(this.logLevel, ELogLevel.Warning))
			{
				this.traceSwitch.Level = TraceLevel.Warning;
			}
			if (IsLevelEnabled(this.logLevel, ELogLevel.Information))
			{
				this.traceSwitch.Level = TraceLevel.Verbose;
			}
		}
	}

	private void Initialize(string fileName, string logName, int level)
	{
		// Any exception here is swallowed, so fields assigned after the failing step keep their
		// defaults.
		Assembly assembly = null;
		try
		{
			this.eventLogName = logName;
			this.logFilename = fileName;
			this.traceSwitch = new TraceSwitch(logName, logName);
			this.LogLevel = level;
			// The entry assembly can be null, so the executing assembly is the fallback; only the
			// file name of its location becomes applicationName.
			assembly = Assembly.GetEntryAssembly();
			if (assembly == null)
			{
				assembly = Assembly.GetExecutingAssembly();
			}
			this.applicationName = Path.GetFileName(assembly.Location);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Default size-based clearing settings: maxLogSize is in kilobytes, because ClearLog
	/// multiplies it by 1024.
	/// </summary>
	private bool clearLogFile = true;

	private int maxLogSize = 1;

	/// <summary>
	/// The flag starts true, but no EventLog object exists until the LogToNTEventLog setter runs,
	/// so writes until then reach only the trace.
	/// </summary>
	private bool logToNTEventLog = true;

	/// <summary>
	/// Stays empty until a file listener is created, and ClearLog skips size checks while it is
	/// empty.
	/// </summary>
	private string currentLogFile = string.Empty;

	public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel)
	{
		Initialize(eventLogFileName, eventLogName, nLogLevel);
	}

	public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel, bool clear)
	{
		Initialize(eventLogFileName, eventLogName, nLogLevel);
		if (clear)
		{
			ClearIsEventLog();
		}
	}

	/// <summary>
	/// Trace.Listeners is process-wide, so the file listener must be removed here or other code
	/// would keep writing to a closed writer.
	/// </summary>
	public void Dispose()
	{
		if (this.fileListener != null)
		{
			Trace.Listeners.Remove(this.fileListener);
			this.fileListener.Close();
		}
		if (this.eventLog != null)
		{
			this.eventLog.Dispose();
		}
	}

	private bool WriteEvent(string message, EventLogEntryType type)
	{
		return WriteEvent(message, type, 0, string.Empty);
	}

	/// <summary>
	/// Trace.WriteLine reaches every listener in the process-wide collection, including listeners
	/// added by other instances. The module suffix always appears in the trace line but is added to
	/// the event-log message only when module is non-empty. Catch order is most-derived first,
	/// because ArgumentException, InvalidOperationException and Win32Exception all derive from
	/// SystemException. The method returns true only when no catch ran.
	/// </summary>
	private bool WriteEvent(string message, EventLogEntryType type, int eventId, string module)
	{
		this.IsError = false;
		try
		{
			string format = StringTable.Lookup(59720);
			Trace.WriteLine(string.Format(format, type, DateTime.Now.ToString(), message, eventId.ToString(), string.Concat(this.applicationName, StringTable.Lookup(59696), module)));
			if (this.eventLog != null)
			{
				if (module.Length > 0)
				{
					message = string.Concat(new string[5]
					{
						message,
						StringTable.Lookup(59710),
						this.applicationName,
						StringTable.Lookup(59696),
						module
					});
				}
				// The static WriteEntry is used with this instance's Source, so a source assigned
				// by LogToNTEventLog or WindowsEventLog decides where the entry goes.
				EventLog.WriteEntry(this.eventLog.Source, message, type, eventId);
			}
		}
		catch (ArgumentException ex)
		{
			this.IsError = true;
			this.Error = string.Concat(StringTable.Lookup(59650), ex.Message);
		}
		catch (InvalidOperationException)
		{
			this.IsError = true;
			this.Error = StringTable.Lookup(59675);
		}
		catch (Win32Exception ex2)
		{
			this.IsError = true;
			this.Error = string.Concat(StringTable.Lookup(59848), ex2.Message);
		}
		catch (SystemException)
		{
			this.IsError = true;
			this.Error = StringTable.Lookup(59813);
		}
		catch (Exception)
		{
			this.IsError = true;
			this.Error = StringTable.Lookup(59495);
		}
		if (this.IsError)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A true result when the switch filters the message out means no failure, not that anything
	/// was written.
	/// </summary>
	public bool WriteInformation(string information)
	{
		if (this.traceSwitch.TraceVerbose || this.traceSwitch.TraceInfo)
		{
			return WriteEvent(information, EventLogEntryType.Information);
		}
		return true;
	}

	public bool WriteInformation(Exception e, string strComment)
	{
		if (this.traceSwitch.TraceVerbose || this.traceSwitch.TraceInfo)
		{
			return WriteExceptionEvent(e, strComment, EventLogEntryType.Information);
		}
		return true;
	}

	public bool WriteWarning(string warning)
	{
		if (this.traceSwitch.TraceWarning)
		{
			return WriteEvent(warning, EventLogEntryType.Warning);
		}
		return true;
	}

	public bool WriteWarning(Exception e, string strComment)
	{
		if (this.traceSwitch.TraceWarning)
		{
			return WriteExceptionEvent(e, strComment, EventLogEntryType.Warning);
		}
		return true;
	}

	public bool WriteWarning(Exception e)
	{
		if (this.traceSwitch.TraceWarning)
		{
			return WriteExceptionEvent(e, "", EventLogEntryType.Warning);
		}
		return true;
	}

	public bool WriteError(string error)
	{
		if (this.traceSwitch.TraceError)
		{
			return WriteEvent(error, EventLogEntryType.Error);
		}
		return true;
	}

	public bool WriteException(Exception e, string strComment)
	{
		if (this.traceSwitch.TraceError)
		{
			return WriteExceptionEvent(e, strComment, EventLogEntryType.Error);
		}
		return true;
	}

	public bool WriteException(Exception e)
	{
		if (this.traceSwitch.TraceError)
		{
			return WriteExceptionEvent(e, "", EventLogEntryType.Error);
		}
		return true;
	}

	/// <summary>
	/// A null comment or exception throws here, outside WriteEvent's catch blocks. Message, Source
	/// and StackTrace are appended with no separator between them; the comment is followed by a
	/// lookup-table separator.
	/// </summary>
	public bool WriteExceptionEvent(Exception e, string strComment, EventLogEntryType eType)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (strComment.Length > 0)
		{
			stringBuilder.Append(strComment);
			stringBuilder.Append(StringTable.Lookup(59641));
		}
		stringBuilder.Append(e.Message);
		stringBuilder.Append(e.Source);
		stringBuilder.Append(e.StackTrace);
		return WriteEvent(stringBuilder.ToString(), eType);
	}

	public bool WriteInformation(string information, int eventID, string module)
	{
		if (this.traceSwitch.TraceVerbose || this.traceSwitch.TraceInfo)
		{
			return WriteEvent(information, EventLogEntryType.Information, eventID, module);
		}
		return true;
	}

	public bool WriteInformation(Exception e, string strComment, int eventID, string module)
	{
		if (this.traceSwitch.TraceVerbose || this.traceSwitch.TraceInfo)
		{
			return WriteExceptionEvent(e, strComment, EventLogEntryType.Information, eventID, module);
		}
		return true;
	}

	public bool WriteWarning(string warning, int eventID, string module)
	{
		if (this.traceSwitch.TraceWarning)
		{
			return WriteEvent(warning, EventLogEntryType.Warning, eventID, module);
		}
		return true;
	}

	public bool WriteWarning(Exception e, string strComment, int eventID, string module)
	{
		if (this.traceSwitch.TraceWarning)
		{
			return WriteExceptionEvent(e, strComment, EventLogEntryType.Warning, eventID, module);
		}
		return true;
	}

	public bool WriteWarning(Exception e, int eventID, string module)
	{
		if (this.traceSwitch.TraceWarning)
		{
			return WriteExceptionEvent(e, "", EventLogEntryType.Warning, eventID, module);
		}
		return true;
	}

	public bool WriteError(string error, int eventID, string module)
	{
		if (this.traceSwitch.TraceError)
		{
			return WriteEvent(error, EventLogEntryType.Error, eventID, module);
		}
		return true;
	}

	public bool WriteException(Exception e, string strComment, int eventID, string module)
	{
		if (this.traceSwitch.TraceError)
		{
			return WriteExceptionEvent(e, strComment, EventLogEntryType.Error, eventID, module);
		}
		return true;
	}

	public bool WriteException(Exception e, int eventID, string module)
	{
		if (this.traceSwitch.TraceError)
		{
			return WriteExceptionEvent(e, "", EventLogEntryType.Error, eventID, module);
		}
		return true;
	}

	/// <summary>
	/// Same as the three-argument form, but it uses its own separator entry and passes the event id
	/// and module through to WriteEvent.
	/// </summary>
	public bool WriteExceptionEvent(Exception e, string strComment, EventLogEntryType eType, int eventID, string module)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (strComment.Length > 0)
		{
			stringBuilder.Append(strComment);
			stringBuilder.Append(StringTable.Lookup(60205));
		}
		stringBuilder.Append(e.Message);
		stringBuilder.Append(e.Source);
		stringBuilder.Append(e.StackTrace);
		return WriteEvent(stringBuilder.ToString(), eType, eventID, module);
	}

	/// <summary>
	/// Only resets IsError and returns true; no log content is touched.
	/// </summary>
	public bool ClearIsEventLog()
	{
		this.IsError = false;
		if (this.IsError)
		{
			return false;
		}
		return true;
	}

	public bool DeleteIsEventLog()
	{
		this.IsError = false;
		if (this.IsError)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True only when every bit of flag is set: level 6 with Warning (2) gives 6 &amp; 2 = 2, so it
	/// is enabled.
	/// </summary>
	private bool IsLevelEnabled(int level, ELogLevel flag)
	{
		if ((level & (int)flag) == (int)flag)
		{
			return true;
		}
		return false;
	}

	public bool LogToFile
	{
		get
		{
			return this.logToFile;
		}
		set
		{
			try
			{
				this.logToFile = value;
				// Enabling attaches the listener once; if its full path differs from the requested
				// one, the old file is closed and the new path opened.
				if (value)
				{
					// The path is resolved against the current directory and compared
					// case-insensitively with currentLogFile.
					string fileName = Path.GetFullPath(this.logFilename);
					if (this.fileListener == null)
					{
						this.fileListener = new TextWriterTraceListener(fileName);
						this.currentLogFile = fileName;
						Trace.Listeners.Add(this.fileListener);
					}
					else if (!Trace.Listeners.Contains(this.fileListener) && string.Compare(fileName, this.currentLogFile, true) == 0)
					{
						Trace.Listeners.Add(this.fileListener);
					}
					else if (string.Compare(fileName, this.currentLogFile, true) != 0)
					{
						Trace.Listeners.Remove(this.fileListener);
						this.fileListener.Close();
						this.fileListener = new TextWriterTraceListener(fileName);
						this.currentLogFile = fileName;
						Trace.Listeners.Add(this.fileListener);
					}
				}
				else if (this.fileListener != null)
				{
					// Disabling closes the listener but keeps the reference, so a later enable with
					// the same path re-adds the closed listener through the Contains branch.
					Trace.Listeners.Remove(this.fileListener);
					this.fileListener.Close();
				}
			}
			catch (Exception x)
			{
				// After a failure the flag reflects whether the listener is actually attached, not
				// the value requested.
				Console.WriteLine(x.Message);
				this.IsError = true;
				this.Error = x.Message;
				this.logToFile = this.fileListener != null && Trace.Listeners.Contains(this.fileListener);
			}
		}
	}

	public bool LogToNTEventLog
	{
		get
		{
			return this.logToNTEventLog;
		}
		set
		{
			// Enabling disposes any held EventLog and builds a new one, registering the source
			// under the log's own name when it is absent. If setup fails partway, the new object
			// may be kept without its Source set.
			this.logToNTEventLog = value;
			if (value)
			{
				if (this.eventLog != null)
				{
					this.eventLog.Dispose();
				}
				try
				{
					this.eventLog = new EventLog(this.eventLogName);
					if (!EventLog.SourceExists(this.eventLogName))
					{
						EventLog.CreateEventSource(this.eventLogName, this.eventLogName);
					}
					this.eventLog.Source = this.eventLogName;
				}
				catch (ArgumentException)
				{
					this.IsError = true;
					this.Error = StringTable.Lookup(60328);
				}
				catch (Exception)
				{
					this.IsError = true;
					this.Error = string.Concat(StringTable.Lookup(60313), this.eventLogName);
				}
			}
			else
				this.eventLog = null;
		}
	}

	/// <summary>
	/// Changing the name has no effect until LogToFile is next set to true.
	/// </summary>
	public string LogFilename
	{
		get
		{
			return this.logFilename;
		}
		set
		{
			this.logFilename = value;
		}
	}

	public bool ClearLogFile
	{
		get
		{
			return this.clearLogFile;
		}
		set
		{
			this.clearLogFile = value;
			// Assigning this property checks the size at once when the value is true.
			ClearLog(bForce: false);
		}
	}

	public int MaxLogSize
	{
		get
		{
			return this.maxLogSize;
		}
		set
		{
			this.maxLogSize = value;
		}
	}

	/// <summary>
	/// An EventLog assigned here skips the source setup done by LogToNTEventLog; WriteEvent uses
	/// its Source as is.
	/// </summary>
	public EventLog WindowsEventLog
	{
		get
		{
			return this.eventLog;
		}
		set
		{
			this.eventLog = value;
		}
	}

	/// <summary>
	/// Without bForce, clearing needs clearLogFile set and an existing current file at least
	/// maxLogSize KB long: with the default of 1, a 1500-byte file is at least 1024 bytes and is
	/// cleared.
	/// </summary>
	public void ClearLog(bool bForce)
	{
		try
		{
			bool clear = false;
			if (bForce)
			{
				clear = true;
			}
			else if (this.clearLogFile && this.currentLogFile.Length > 0 && File.Exists(this.currentLogFile))
			{
				FileInfo fileInfo = new FileInfo(this.currentLogFile);
				int maxBytes = this.maxLogSize * 1024;
				if (fileInfo.Length >= maxBytes)
				{
					clear = true;
				}
			}
			if (clear)
			{
				// The listener must be removed and closed before File.Delete so the file handle is
				// released; the new listener reopens the same path empty. With bForce set and no
				// file listener yet, this throws and the outer catch records it in Error.
				Trace.Listeners.Remove(this.fileListener);
				this.fileListener.Close();
				try
				{
					File.Delete(this.currentLogFile);
				}
				finally
				{
					this.fileListener = new TextWriterTraceListener(this.currentLogFile);
					// A replacement listener is always created but joins Trace.Listeners only
					// while file logging is on.
					if (this.logToFile)
						Trace.Listeners.Add(this.fileListener);
				}
			}
		}
		catch (Exception ex)
		{
			this.IsError = true;
			this.Error = ex.Message;
		}
	}

	/// <summary>
	/// The check reads the flag, not whether an EventLog object exists; with the flag true but no
	/// object, the null access is swallowed and an empty string is returned. Entries are gathered
	/// fully before result is assigned, so a failure midway returns an empty string.
	/// </summary>
	public string GetEventLogEntries(int maxEntries)
	{
		string result = string.Empty;
		try
		{
			if (this.LogToNTEventLog)
			{
				StringBuilder stringBuilder = new StringBuilder();
				int count = 0;
				IEnumerator enumerator = this.eventLog.Entries.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						// A maxEntries of -1 reads every entry; any other value stops after that
						// many, so zero reads none.
						if (maxEntries != -1 && count >= maxEntries)
						{
							break;
						}
						EventLogEntry entry = (EventLogEntry)enumerator.Current;
						// Each entry becomes its type, time generated, message and InstanceId,
						// joined by lookup-table separators and ended by a terminator.
						string[] parts = new string[8];
						parts[0] = entry.EntryType.ToString();
						parts[1] = StringTable.Lookup(60096);
						parts[2] = entry.TimeGenerated.ToString();
						parts[3] = StringTable.Lookup(58515);
						parts[4] = entry.Message;
						parts[5] = StringTable.Lookup(59188);
						parts[6] = entry.InstanceId.ToString();
						parts[7] = StringTable.Lookup(59143);
						stringBuilder.Append(string.Concat(parts));
						count++;
					}
				}
				finally
				{
					if (enumerator is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				result = stringBuilder.ToString();
			}
			else
			{
				// With the event log off, this only resets IsError, and the result stays empty.
				DeleteIsEventLog();
			}
		}
		catch
		{
		}
		return result;
	}
}
