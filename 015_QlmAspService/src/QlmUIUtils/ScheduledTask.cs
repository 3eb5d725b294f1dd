/*
 * Holds one scheduled query's settings, its action list and a ScheduledTaskLogger that keeps its
 * run state: last run, next run and a force-run flag. AddAction and RemoveAction keep the action
 * list and the logger's ActionLoggers in step. CheckForceStartTimeCriteria wraps
 * ComputeNextRunDate, which decides whether the task is due at a given time and stores the next
 * run time in the logger. For day tasks with a forced start time it goes through RunTimeRemaining;
 * otherwise it measures the interval since the last run. CheckStartCriteria separately gates a run
 * on the starting date and time and consumes a pending force-run flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QlmUIUtils
{
	public partial class ScheduledTask
	{
		public enum RunUnits
		{
			Days,
			Hours,
			Minutes
		}

		/// <summary>
		/// The values act as flags, so UI | Background gives All (3); FromTask and
		/// EmailAndAlertOnly are both 3 as well, so all three compare equal.
		/// </summary>
		public enum ActionType
		{
			None = 0,
			UI = 1,
			Background = 2,
			All = 3,
			// the tray's (part 011) names: every action of the task, and its e-mail (background) and alert (UI) actions
			FromTask = All,
			EmailAndAlertOnly = UI | Background
		}

		/// <summary>
		/// Stays 1 only with the name-only constructor; the full constructor overwrites it.
		/// </summary>
		private int _sendMailTo = 1;

		private int _aggregateEmails;

		private string _name;

		private string _query;

		private bool _enabled;

		private int _runEvery;

		private bool _forceStartTime;

		private RunUnits _runTimeUnit;

		private string _webServiceProfile;

		private ArrayList _actions = [];

		/// <summary>
		/// Both start dates default to the construction moment in UTC, which the name-only
		/// constructor keeps.
		/// </summary>
		private DateTime _startingAt = DateTime.UtcNow;

		private DateTime _startingOn = DateTime.UtcNow;

		private string _webhookUrl = string.Empty;

		private string _notes = string.Empty;

		private Form _parentControl;

		private ScheduledTaskLogger _scheduledTaskLogger;

		/// <summary>
		/// Creates an enabled task with a forced start time, RunEvery 0, unit Days (the enum's
		/// default) and a null query.
		/// </summary>
		public ScheduledTask(string name, Form parentControl)
		{
			_name = name;
			_enabled = true;
			_parentControl = parentControl;
			_forceStartTime = true;
			// Created last because the logger receives this instance.
			_scheduledTaskLogger = new ScheduledTaskLogger(this, createActions: true);
		}

		public ScheduledTask(string name, string query, bool enabled, int runEvery, RunUnits runTimeUnit, DateTime startingAt, DateTime startingOn, string webServiceProfile, int sendMailTo, int aggregateEmails, string webHookUrl, bool forceStartTime, string notes)
		{
			_name = name;
			_query = query;
			_enabled = enabled;
			_startingAt = startingAt;
			_aggregateEmails = aggregateEmails;
			_notes = notes;
			_webhookUrl = webHookUrl;
			_runTimeUnit = runTimeUnit;
			_runEvery = runEvery;
			_forceStartTime = forceStartTime;
			_startingOn = startingOn;
			_webServiceProfile = webServiceProfile;
			_sendMailTo = sendMailTo;
			_scheduledTaskLogger = new ScheduledTaskLogger(this, createActions: true);
		}

		/// <summary>
		/// The action is always added, but a logger is added only when the logger has none for that
		/// kind yet, so a second email action gets no second logger. The exact GetType comparison
		/// means subclasses of these actions get no logger.
		/// </summary>
		public void AddAction(Action action)
		{
			_actions.Add(action);
			if (action.GetType() == typeof(ActionEmail) && _scheduledTaskLogger.EmailLogger == null)
			{
				_scheduledTaskLogger.ActionLoggers.Add(new ActionLogger(action));
			}
			if (action.GetType() == typeof(ActionAlert) && _scheduledTaskLogger.AlertLogger == null)
			{
				_scheduledTaskLogger.ActionLoggers.Add(new ActionLogger(action));
			}
			if (action.GetType() == typeof(ActionClearMaintenancePlan) && _scheduledTaskLogger.ClearMaintenancePlanLogger == null)
			{
				_scheduledTaskLogger.ActionLoggers.Add(new ActionLogger(action));
			}
			if (action.GetType() == typeof(ActionWebhook) && _scheduledTaskLogger.WebhookLogger == null)
			{
				_scheduledTaskLogger.ActionLoggers.Add(new ActionLogger(action));
			}
		}

		/// <summary>
		/// The matching logger is found by its LoggerAction, so a logger kept for another action of
		/// the same kind is left in place.
		/// </summary>
		public void RemoveAction(Action action)
		{
			_actions.Remove(action);
			ActionLogger actionLogger = FindActionLogger(action);
			if (actionLogger != null)
			{
				_scheduledTaskLogger.ActionLoggers.Remove(actionLogger);
			}
		}

		/// <summary>
		/// Returns the first logger whose LoggerAction equals the given action, or null.
		/// </summary>
		public ActionLogger FindActionLogger(Action action)
		{
			ActionLogger result = null;
			foreach (ActionLogger actionLogger in _scheduledTaskLogger.ActionLoggers)
			{
				if (actionLogger.LoggerAction == action)
				{
					result = actionLogger;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the first email action or null; unlike AddAction, 'is' also matches subclasses.
		/// </summary>
		public ActionEmail GetEmailAction()
		{
			foreach (Action action in _actions)
			{
				if (action is ActionEmail)
				{
					return (ActionEmail)action;
				}
			}
			return null;
		}

		public ActionClearMaintenancePlan GetClearMPAction()
		{
			foreach (Action action in _actions)
			{
				if (action is ActionClearMaintenancePlan)
				{
					return (ActionClearMaintenancePlan)action;
				}
			}
			return null;
		}

		public ActionAlert GetAlertAction()
		{
			foreach (Action action in _actions)
			{
				if (action is ActionAlert)
				{
					return (ActionAlert)action;
				}
			}
			return null;
		}

		/// <summary>
		/// True for an empty list as well, since the loop then never finds a non-alert action.
		/// </summary>
		public bool IsAlertActionOnly()
		{
			foreach (Action action in _actions)
			{
				if (!(action is ActionAlert))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the first enabled webhook; disabled ones are skipped as if absent.
		/// </summary>
		public ActionWebhook GetWebhookAction()
		{
			foreach (Action action in _actions)
			{
				if (action is ActionWebhook { Enabled: true } actionWebhook)
				{
					return actionWebhook;
				}
			}
			return null;
		}

		/// <summary>
		/// Only alert actions count as UI actions.
		/// </summary>
		public bool ContainsUIActions
		{
			get
			{
				if (_actions != null)
				{
					foreach (Action action in _actions)
					{
						if (action is ActionAlert)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Email and clear-maintenance-plan actions always count; a webhook counts only while
		/// enabled.
		/// </summary>
		public bool ContainsBackgroundActions
		{
			get
			{
				if (_actions != null)
				{
					foreach (Action action in _actions)
					{
						if (action is ActionEmail || action is ActionClearMaintenancePlan)
						{
							return true;
						}
						if (action is ActionWebhook { Enabled: true })
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Compares only the hour and minute of StartingAt with today, then checks whole days since
		/// the last run using calendar dates. It returns true only when enough days have
		/// passed and the start time has been reached today.
		/// </summary>
		private bool RunTimeRemaining(DateTime today, System.Text.StringBuilder sb)
		{
			bool result = false;
			_scheduledTaskLogger.NextRunDate = DateTime.MaxValue;
			// Only the clock time is compared. With StartingAt 09:30, 09:45 and 11:05 set result
			// true, while 08:50 leaves it false.
			if (today.Hour == StartingAt.Hour)
			{
				if (today.Minute >= StartingAt.Minute)
				{
					result = true;
					sb.AppendFormat("today.Hour({0}), today.Minute({1}) reached runAt.Hour({2}), runAt.Minute({3})", today.Hour, today.Minute, StartingAt.Hour, StartingAt.Minute);
					sb.AppendLine();
				}
			}
			else if (today.Hour > StartingAt.Hour)
			{
				sb.AppendFormat("today.Hour({0}) is past the start hour", today.Hour);
				sb.AppendLine();
				sb.AppendFormat("today.Hour({0}) doesn't match runAt.Hour({1})", today.Hour, StartingAt.Hour);
				sb.AppendLine();
				result = true;
			}
			else
			{
				sb.AppendFormat("today.Hour({0}), today.Minute({1}) is before runAt.Hour({2}), runAt.Minute({3})", today.Hour, today.Minute, StartingAt.Hour, StartingAt.Minute);
				sb.AppendLine();
			}
			// Today's date with the start hour and minute and zero seconds, used for the day gap
			// and the trace.
			DateTime runDate = new DateTime(today.Year, today.Month, today.Day, StartingAt.Hour, StartingAt.Minute, 0);
			DateTime lastRunAt = _scheduledTaskLogger.LastRun;
			// The two DayOfYear values only appear in the trace; the decision uses runDaysDiff.
			int runDay = runDate.DayOfYear;
			int lastRunDay = lastRunAt.DayOfYear;
			int runDaysDiff = (runDate.Date - lastRunAt.Date).Days;
			sb.AppendFormat("lastRunDay: {0}, runDay: {1}, runDaysDiff: {2}, runEvery: {3}, lastRunAt: {4}", lastRunDay, runDay, runDaysDiff, RunEvery, _scheduledTaskLogger.LastRun);
			sb.AppendLine();
			// Only the size of the gap is used, so a last run on a later day than today still
			// counts as that many days away.
			runDaysDiff = Math.Abs(runDaysDiff);
			// Example: last run two days ago, RunEvery 3 gives diff 2 < 3, so daysRemaining is 1
			// and the next run is tomorrow at the start time. The result is false even when the
			// clock time has passed.
			if (runDaysDiff < _runEvery)
			{
				int daysRemaining = RunEvery - runDaysDiff;
				DateTime nextRunDay = today.AddDays(daysRemaining);
				_scheduledTaskLogger.NextRunDate = new DateTime(nextRunDay.Year, nextRunDay.Month, nextRunDay.Day, StartingAt.Hour, StartingAt.Minute, 0);
				sb.AppendFormat("lastRun assigned next day - {0}", _scheduledTaskLogger.NextRunDate);
				return false;
			}
			// Reached when enough days have passed, including every case with RunEvery 0; the next
			// run is today at the start time whether or not it has been reached.
			_scheduledTaskLogger.NextRunDate = new DateTime(today.Year, today.Month, today.Day, _startingAt.Hour, _startingAt.Minute, 0);
			if (result)
			{
				sb.Append("runTime updated");
				return true;
			}
			sb.AppendFormat("waiting for runAt.Hour({0}), runAt.Minute({1})", StartingAt.Hour, StartingAt.Minute);
			return false;
		}

		/// <summary>
		/// Returns true when the task is due now and leaves the next run time in the logger. When
		/// the task is disabled it returns false and leaves no next run (NextRunDate MaxValue).
		/// </summary>
		public bool ComputeNextRunDate(DateTime now, System.Text.StringBuilder sb)
		{
			bool result = false;
			if (!Enabled)
			{
				sb.Append("_lastRunAt.Enabled is false, ");
				_scheduledTaskLogger.NextRunDate = DateTime.MaxValue;
				return false;
			}
			// Logs the previous NextRunDate before it is reset just below.
			sb.AppendFormat("_lastRunAt: {0}", _scheduledTaskLogger.NextRunDate);
			sb.AppendLine();
			_scheduledTaskLogger.NextRunDate = DateTime.MaxValue;
			// Only day tasks use the fixed start time; hour and minute tasks always take the
			// interval path, even with ForceStartTime set. ForceRunNow is not consulted on the
			// fixed-time path.
			if (ForceStartTime && _runTimeUnit == RunUnits.Days)
			{
				sb.AppendFormat("run immediately as it is force started");
				sb.AppendLine();
				result = RunTimeRemaining(now, sb);
			}
			else
			{
				// Example: unit Hours, RunEvery 4, LastRun 10:00, now 13:00 gives 3 hours < 4, so
				// NextRunDate is 14:00 and the result is false. With RunEvery 0 the task is due on
				// every call.
				TimeSpan timeSpan = now.Subtract(_scheduledTaskLogger.LastRun);
				if (_runTimeUnit == RunUnits.Days)
				{
					// ForceRunNow makes the task due but is not cleared here; CheckStartCriteria
					// clears it.
					if (timeSpan.TotalDays >= RunEvery || _scheduledTaskLogger.ForceRunNow)
					{
						result = true;
						_scheduledTaskLogger.NextRunDate = now;
					}
					else
					{
						_scheduledTaskLogger.NextRunDate = _scheduledTaskLogger.LastRun.AddDays(RunEvery);
					}
				}
				else if (_runTimeUnit == RunUnits.Hours)
				{
					if (timeSpan.TotalHours >= RunEvery || _scheduledTaskLogger.ForceRunNow)
					{
						result = true;
						_scheduledTaskLogger.NextRunDate = now;
					}
					else
					{
						_scheduledTaskLogger.NextRunDate = _scheduledTaskLogger.LastRun.AddHours(RunEvery);
					}
				}
				else if (_runTimeUnit == RunUnits.Minutes)
				{
					if (timeSpan.TotalMinutes >= RunEvery || _scheduledTaskLogger.ForceRunNow)
					{
						result = true;
						_scheduledTaskLogger.NextRunDate = now;
					}
					else
					{
						_scheduledTaskLogger.NextRunDate = _scheduledTaskLogger.LastRun.AddMinutes(RunEvery);
					}
				}
			}
			sb.AppendFormat("_lastRunAt: {0}", _scheduledTaskLogger.NextRunDate);
			sb.AppendLine();
			sb.AppendFormat("setting EnforceRunDate as {0}", result);
			sb.AppendLine();
			return result;
		}

		/// <summary>
		/// Any exception is appended to the message and leaves the result false; the finally block
		/// fills logMessage on both paths.
		/// </summary>
		public bool CheckForceStartTimeCriteria(DateTime now, out string logMessage)
		{
			bool result = false;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			logMessage = string.Empty;
			try
			{
				stringBuilder.AppendFormat("CheckForceStartTimeCriteria for {0}", Name);
				stringBuilder.AppendLine();
				result = ComputeNextRunDate(now, stringBuilder);
			}
			catch (Exception ex)
			{
				stringBuilder.Append(ex.ToString());
				stringBuilder.AppendLine();
			}
			finally
			{
				logMessage = stringBuilder.ToString();
			}
			return result;
		}

		public bool CheckStartCriteria(DateTime now, bool enforceHour, bool enforceMinute)
		{
			bool flag = true;
			// A pending force run is consumed and bypasses the date and time checks, so it fires
			// once.
			if (_scheduledTaskLogger.ForceRunNow)
			{
				_scheduledTaskLogger.ForceRunNow = false;
				return true;
			}
			TimeSpan value = new TimeSpan(0L);
			// DateTime.MinValue means no starting date; otherwise a starting date later than today
			// blocks the run.
			if (StartingOn != DateTime.MinValue)
			{
				// The date compared here comes from the current local clock, not from the now
				// argument.
				DateTime dateTime = DateTime.UtcNow.ToLocalTime();
				value = dateTime.Date.Subtract(_startingOn.Date);
				if (value.TotalDays < 0.0)
				{
					flag = false;
				}
			}
			// Blocks only when the hour has not yet come; a later hour passes whatever the minutes
			// are.
			if (flag & enforceHour && now.Hour < StartingAt.Hour)
			{
				flag = false;
			}
			// Example: StartingAt 09:30 and now 09:10 blocks, while 10:05 passes because the hours
			// differ.
			if (flag & enforceMinute && now.Hour == StartingAt.Hour && now.Minute < StartingAt.Minute)
			{
				flag = false;
			}
			return flag;
		}

		public override string ToString()
		{
			return Name;
		}

		public string WebServiceProfile
		{
			get
			{
				return _webServiceProfile;
			}
			set
			{
				_webServiceProfile = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public string Query
		{
			get
			{
				return _query;
			}
			set
			{
				_query = value;
			}
		}

		public string Notes
		{
			get
			{
				return _notes;
			}
			set
			{
				_notes = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				_enabled = value;
			}
		}

		public DateTime StartingAt
		{
			get
			{
				return _startingAt;
			}
			set
			{
				_startingAt = value;
			}
		}

		public DateTime StartingOn
		{
			get
			{
				return _startingOn;
			}
			set
			{
				_startingOn = value;
			}
		}

		public int RunEvery
		{
			get
			{
				return _runEvery;
			}
			set
			{
				_runEvery = value;
			}
		}

		public RunUnits RunTimeUnit
		{
			get
			{
				return _runTimeUnit;
			}
			set
			{
				_runTimeUnit = value;
			}
		}

		/// <summary>
		/// Replacing the list does not change the logger's ActionLoggers, which were built through
		/// AddAction.
		/// </summary>
		public ArrayList Actions
		{
			get
			{
				return _actions;
			}
			set
			{
				_actions = value;
			}
		}

		public Form ParentControl => _parentControl;

		public int SendMailTo
		{
			get
			{
				return _sendMailTo;
			}
			set
			{
				_sendMailTo = value;
			}
		}

		public int AggregateEmails
		{
			get
			{
				return _aggregateEmails;
			}
			set
			{
				_aggregateEmails = value;
			}
		}

		public bool ForceStartTime
		{
			get
			{
				return _forceStartTime;
			}
			set
			{
				_forceStartTime = value;
			}
		}

		/// <summary>
		/// The logger holds the run state, so replacing it also replaces the last run, next run and
		/// force-run flag that the scheduling methods read.
		/// </summary>
		public ScheduledTaskLogger ScheduledTaskLogger
		{
			get
			{
				return _scheduledTaskLogger;
			}
			set
			{
				_scheduledTaskLogger = value;
			}
		}

		public string WebHookUrl
		{
			get
			{
				return _webhookUrl;
			}
			set
			{
				_webhookUrl = value;
			}
		}
	}
}
