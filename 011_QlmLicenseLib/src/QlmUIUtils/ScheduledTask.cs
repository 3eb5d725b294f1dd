/*
 * Holds one scheduled task: its query, schedule settings and list of actions, with a
 * ScheduledTaskLogger that records run times and keeps one ActionLogger per action. AddAction and
 * RemoveAction keep the action list and the logger's ActionLogs in step, and the Get and Contains
 * members search the list by action type. ComputeNextRunDate decides whether the task is due, by
 * elapsed time since LastRanAt or, for day schedules with ForceStartTime, by time of day. It
 * stores the result in the logger's NextRunDate and writes a trace into a caller-supplied
 * StringBuilder. CheckStartCriteria and CheckForceStartTimeCriteria are separate gates on the
 * start date and start time.
 */
using QlmAuthentication;
using GarmeFen;
using System;
using System.Collections;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Utils.Html;

namespace QlmUIUtils
{
    public class ScheduledTask
    {
        /// <summary>
        /// The unit that RunEvery counts in when ComputeNextRunDate measures time since the last
        /// run.
        /// </summary>
        public enum RunUnits {Days = 0, Hours = 1, Minutes = 2}
        /// <summary>
        /// All = 3 equals the UI value (1) plus the Background value (2).
        /// </summary>
        public enum ActionType {None = 0, UI = 1,Background = 2, All = 3}

        int m_sendMailTo = 1;
        int m_aggregateEmails = 0;
        string m_name;
        string m_query;
        string m_webServiceProfile;
        bool m_enabled;
        int m_runEvery;
        RunUnits m_runTimeUnit;

        /// <summary>
        /// Holds Action objects in insertion order; the Get methods return the first match, so
        /// order decides which one wins when a type appears twice.
        /// </summary>
        ArrayList m_actions = new ArrayList();  // List of actions to take.
      
        Form m_parentControl;

        /// <summary>
        /// Only the hour and minute of this value are used for scheduling; the date part is
        /// ignored.
        /// </summary>
        System.DateTime m_startingAt = System.DateTime.Now;
        /// <summary>
        /// Only the date part is used, in CheckStartCriteria; DateTime.MinValue there means there
        /// is no start date.
        /// </summary>
        System.DateTime m_startingOn = System.DateTime.Now;
        string m_webHookUrl = string.Empty;

        /// <summary>
        /// When true and the unit is Days, ComputeNextRunDate uses the time-of-day path in
        /// ComputeNextRunDateDaily instead of plain elapsed time.
        /// </summary>
        bool m_forceStartTime = false;
        string m_notes = string.Empty;

        /// <summary>
        /// Shared run state for this task: LastRanAt, NextRunDate, ActionLogs and the
        /// HasPersistedTaskLogger flag. Both constructors create it with a reference back to this
        /// task.
        /// </summary>
        ScheduledTaskLogger m_stLogger;

        /// <summary>
        /// Creates a task bound to a form, with ForceStartTime on. The query, the RunEvery count
        /// and the unit keep their defaults of null, 0 and Days until they are set.
        /// </summary>
        public ScheduledTask(string name, Form parentControl)
        {
            m_name = name;
            m_enabled = true;
            m_parentControl = parentControl;
            m_forceStartTime = true;
            m_stLogger = new ScheduledTaskLogger(this,true);
        }

        /// <summary>
        /// Builds a fully configured task without a parent form, so ParentControl stays null for
        /// tasks made this way.
        /// </summary>
        public ScheduledTask(string name, string query, bool enabled, int runEvery, RunUnits runTimeUnit, DateTime startingAt, DateTime startingOn, string webServiceProfile, int sendMailTo, int aggregateEmails, string webHookUrl, bool forceStartTime, string notes)
        {
            m_name = name;
            m_query = query;
            m_enabled = enabled;
            m_runEvery = runEvery;
            m_runTimeUnit = runTimeUnit;
            m_startingAt = startingAt;
            m_startingOn = startingOn;
            m_webServiceProfile = webServiceProfile;
            m_sendMailTo = sendMailTo;
            m_aggregateEmails = aggregateEmails;
            m_webHookUrl = webHookUrl;
            m_forceStartTime = forceStartTime;
            m_notes = notes;

            m_stLogger = new ScheduledTaskLogger(this,true);
        }

        /// <summary>
        /// Add an action to the task
        /// </summary>
        /// <param name="action"></param>
        public void AddAction(Action action)
        {
            // The action is added even if it is already in the list. Only the logger check below
            // prevents a second ActionLogger for the same action.
            m_actions.Add(action);

            // If the ScheduledTaskLogger doesn't already have an ActionLogger instance for this Action, add one now.
            if (action.GetType() == typeof(ActionEmail))
            {
                if (this.ScheduledTaskLogger.FindActionLogger((ActionEmail)action) == null)
                {
                    this.ScheduledTaskLogger.ActionLogs.Add(new ActionLogger(action));
                }
            }

            if (action.GetType() == typeof(ActionAlert))
            {
                if (this.ScheduledTaskLogger.FindActionLogger((ActionAlert)action) == null)
                {
                    this.ScheduledTaskLogger.ActionLogs.Add(new ActionLogger(action));
                }
            }

            if (action.GetType() == typeof(ActionClearMaintenancePlan))
            {
                if (this.ScheduledTaskLogger.FindActionLogger((ActionClearMaintenancePlan)action) == null)
                {
                    this.ScheduledTaskLogger.ActionLogs.Add(new ActionLogger(action));
                }
            }

            if (action.GetType() == typeof(ActionWebhook))
            {
                if (this.ScheduledTaskLogger.FindActionLogger((ActionWebhook)action) == null)
                {
                    this.ScheduledTaskLogger.ActionLogs.Add(new ActionLogger(action));
                }
            }
        }

        /// <summary>
        /// ArrayList.Remove removes the first occurrence and does nothing if the action is absent.
        /// The matching ActionLogger, if any, is dropped so the logger does not track a removed
        /// action.
        /// </summary>
        public void RemoveAction(Action action)
        {
            m_actions.Remove(action);
            ActionLogger al = this.FindActionLogger(action);
            if (al != null)
            {
                this.ScheduledTaskLogger.ActionLogs.Remove(al);
            }
        }

        /// <summary>
        /// Find the ActionLogger instance that corresponds to an Action instance.
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public ActionLogger FindActionLogger(Action action)
        {
            // Linear search of the logger's ActionLogs, matching with == against each logger's
            // Action; returns null when none matches.
            foreach (ActionLogger al in this.ScheduledTaskLogger.ActionLogs)
            {
                if (al.Action == action)
                { 
                    return al;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the first ActionEmail action instance.
        /// </summary>
        /// <returns></returns>
        public ActionEmail GetEmailAction()
        {
            // find the email action
            foreach (Action arbitraryAction in m_actions)
            {
                if (arbitraryAction is ActionEmail)
                {
                    return (ActionEmail)arbitraryAction;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the first ActionClearMaintenance action instance.
        /// </summary>
        /// <returns></returns>
        public ActionClearMaintenancePlan GetClearMPAction()
        {
            // find the ClearMP action
            foreach (Action arbitraryAction in m_actions)
            {
                if (arbitraryAction is ActionClearMaintenancePlan)
                {
                    return (ActionClearMaintenancePlan)arbitraryAction;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the first ActionAlert action instance.
        /// </summary>
        /// <returns></returns>
        public ActionAlert GetAlertAction()
        {
            // find the Alert action
            foreach (Action arbitraryAction in m_actions)
            {

                if (arbitraryAction is ActionAlert)
                {
                    return (ActionAlert)arbitraryAction;
                }

            }

            return null;
        }

        /// <summary>
        /// Determines if the only action for this task is an alert action, regardless if that alert is enabled or not.
        /// </summary>
        /// <returns></returns>
        public bool IsAlertActionOnly()
        {
            // find the Alert action(s)
            foreach (Action arbitraryAction in m_actions)
            {
                // Returns false at the first action that is not an alert. An empty action list
                // therefore returns true.
                if (!(arbitraryAction is ActionAlert))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the first Webhook action instance.
        /// </summary>
        /// <returns></returns>
        public ActionWebhook GetWebhookAction()
        {
            // Webhook actions whose URL fails IsWebHookUrlValid are skipped, so this returns the
            // first valid one and null if none are valid.
            foreach (Action arbitraryAction in m_actions)
            {
                if (arbitraryAction is ActionWebhook)
                {
                    ActionWebhook webhookAction = (ActionWebhook)arbitraryAction;
                    if (webhookAction.IsWebHookUrlValid())
                    {
                        return webhookAction;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ContainsUIActions.
        /// Right now, the only ACTION_ALERT is the only Action that represents a UI
        /// </summary>
        public bool ContainsUIActions
        {
            get
            {
                // A null action list is treated as having no alert actions, not as an error.
                if (m_actions != null)
                {
                    foreach (Action arbitraryAction in m_actions)
                    {
                        if (arbitraryAction is ActionAlert)
                        {
                            return true;
                        }

                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Contains Non-UI actions
        /// </summary>
        public bool ContainsBackgroundActions
        {
            get
            {
                if (m_actions != null)
                {
                    foreach (Action arbitraryAction in m_actions)
                    {

                        // Email and clear-maintenance-plan actions always count as background
                        // work. A webhook counts only when its URL is valid, matching
                        // GetWebhookAction.
                        if ((arbitraryAction is ActionEmail) || (arbitraryAction is ActionClearMaintenancePlan))
                        {
                            return true;
                        }

                        if (arbitraryAction is ActionWebhook && ((ActionWebhook)arbitraryAction).IsWebHookUrlValid())
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Day schedule pinned to a time of day. It returns true only when at least RunEvery
        /// calendar days have passed since LastRanAt and today's start time has been reached.
        /// Example with start 09:30, RunEvery 3 and now 10:15: a last run two days ago gives a gap
        /// of 2, which is below 3. NextRunDate becomes tomorrow at 09:30 and the result is false. A
        /// last run three days ago sets NextRunDate to today 09:30 and returns true, because hour
        /// 10 is past 9.
        /// </summary>
        private bool ComputeNextRunDateDaily(DateTime now, StringBuilder sb)
        {
            bool startTimeReached = false;
            // Cleared first so that no earlier value survives if an exception stops the method
            // partway.
            m_stLogger.NextRunDate = System.DateTime.MaxValue;

            // Within the start hour, only minutes at or after the start minute count. An earlier
            // minute falls through with startTimeReached still false and no trace line.
            if (now.Hour == this.StartingAt.Hour)
            {
                if (now.Minute >= this.StartingAt.Minute)
                {
                    startTimeReached = true;
                    sb.AppendFormat(StringTable.Lookup(30792), now.Hour, now.Minute, this.StartingAt.Hour, this.StartingAt.Minute);
                    sb.AppendLine();
                }
            }
            else if (now.Hour > this.StartingAt.Hour)
            {
                sb.AppendFormat(StringTable.Lookup(30919), now.Hour);
                sb.AppendLine();
                sb.AppendFormat(StringTable.Lookup(30904), now.Hour, this.StartingAt.Hour);
                sb.AppendLine();
                startTimeReached = true;
            }
            else
            {
                sb.AppendFormat(StringTable.Lookup(31457), now.Hour, now.Minute, this.StartingAt.Hour, this.StartingAt.Minute);
                sb.AppendLine();
            }

            // Used only for its date and as the day number in the trace; the stored NextRunDate
            // values are rebuilt from now below.
            DateTime todayAtStart = new DateTime(now.Year, now.Month, now.Day, this.StartingAt.Hour, this.StartingAt.Minute, 0);
            int todayDay = todayAtStart.DayOfYear;
            DateTime lastRanAt = this.ScheduledTaskLogger.LastRanAt;
            int lastRanDay = lastRanAt.DayOfYear;
            // The gap is the number of calendar days between the last run's date and today's
            // date, so it stays correct across New Year.
            int daysSinceLastRun = (todayAtStart.Date - lastRanAt.Date).Days;

            sb.AppendFormat(StringTable.Lookup(31384), lastRanDay, todayDay, daysSinceLastRun, this.RunEvery, m_stLogger.LastRanAt.ToString(StringTable.Lookup(32040)));
            sb.AppendLine();

            // Taking the absolute value treats a last run dated after today as a gap of the same
            // size.
            daysSinceLastRun = Math.Abs(daysSinceLastRun);
            if (daysSinceLastRun < m_runEvery)
            {
                // Adds the remaining days to now and then pins the result to the start time. For
                // example, RunEvery 3 and a gap of 1 gives now plus 2 days at the start time.
                DateTime nextDay = now.AddDays(this.RunEvery - daysSinceLastRun);
                m_stLogger.NextRunDate = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day, this.StartingAt.Hour, this.StartingAt.Minute, 0);
                sb.AppendFormat(StringTable.Lookup(31762), m_stLogger.NextRunDate.ToString(StringTable.Lookup(32040)));
                return false;
            }

            // The task is due by day count, so today's start time is recorded even if that time
            // has not come yet.
            m_stLogger.NextRunDate = new DateTime(now.Year, now.Month, now.Day, m_startingAt.Hour, m_startingAt.Minute, 0);
            if (startTimeReached)
            {
                sb.Append(StringTable.Lookup(31837));
                return true;
            }

            sb.AppendFormat(StringTable.Lookup(31798), this.StartingAt.Hour, this.StartingAt.Minute);
            return false;
        }

        /// <summary>
        /// ComputeNextRunDate
        ///
        ///     Determines if it is time to execute the task based on the ScheduledTaskFrequency.  Returns true if it is, false if it is not.
        /// </summary>
        public bool ComputeNextRunDate(DateTime now, StringBuilder sb)
        {
            // Decides whether the task should run now and always leaves NextRunDate updated. An
            // unknown RunTimeUnit matches no branch, so NextRunDate stays at MaxValue and the
            // result is false.
            bool runNow = false;

            // Make sure the task is enabled
            if (!(m_enabled))
            {
                sb.Append("ST [{0}] is not enabled");
                return false;
            }

            // Logs the previous NextRunDate before it is overwritten below.
            sb.AppendFormat(StringTable.Lookup(30563), m_stLogger.NextRunDate.ToString(StringTable.Lookup(30547)));
            sb.AppendLine();

            m_stLogger.NextRunDate = System.DateTime.MaxValue;

            if (this.ForceStartTime && m_runTimeUnit == RunUnits.Days)
            {
                sb.AppendFormat(StringTable.Lookup(28543));
                sb.AppendLine();
                runNow = this.ComputeNextRunDateDaily(now, sb);
            }
            else
            {
                // For non-pinned schedules, elapsed time since LastRanAt is compared with RunEvery
                // in the chosen unit. Example with Hours, RunEvery 4, LastRanAt 08:00 and now
                // 10:00: elapsed is 2 hours, so the result is false and NextRunDate is 12:00.
                TimeSpan elapsed = now - this.ScheduledTaskLogger.LastRanAt;

                if (m_runTimeUnit == RunUnits.Days)
                {
                    // A set HasPersistedTaskLogger flag forces a run whatever the elapsed time.
                    // This method only reads the flag; CheckStartCriteria is where it is cleared.
                    if (elapsed.TotalDays >= this.RunEvery || this.ScheduledTaskLogger.HasPersistedTaskLogger)
                    {
                        runNow = true;
                        // When due, NextRunDate is set to the current moment instead of the
                        // computed interval boundary.
                        this.ScheduledTaskLogger.NextRunDate = now;
                    }
                    else
                    {
                        this.ScheduledTaskLogger.NextRunDate = this.ScheduledTaskLogger.LastRanAt.AddDays(this.RunEvery);
                    }
                }
                else if (m_runTimeUnit == RunUnits.Hours)
                {
                    if (elapsed.TotalHours >= this.RunEvery || this.ScheduledTaskLogger.HasPersistedTaskLogger)
                    {
                        runNow = true;
                        this.ScheduledTaskLogger.NextRunDate = now;
                    }
                    else
                    {
                        this.ScheduledTaskLogger.NextRunDate = this.ScheduledTaskLogger.LastRanAt.AddHours(this.RunEvery);
                    }
                }
                else if (m_runTimeUnit == RunUnits.Minutes)
                {
                    if (elapsed.TotalMinutes >= this.RunEvery || this.ScheduledTaskLogger.HasPersistedTaskLogger)
                    {
                        runNow = true;
                        this.ScheduledTaskLogger.NextRunDate = now;
                    }
                    else
                    {
                        this.ScheduledTaskLogger.NextRunDate = this.ScheduledTaskLogger.LastRanAt.AddMinutes(this.RunEvery);
                    }
                }
            }

            sb.AppendFormat(StringTable.Lookup(28498), m_stLogger.NextRunDate.ToString(StringTable.Lookup(30547)));
            sb.AppendLine();
            sb.AppendFormat(StringTable.Lookup(28476), runNow);
            sb.AppendLine();
            return runNow;
        }

        /// <summary>
        /// Runs DoForceStartTimeCriteria with a trace that starts with the task name. Any exception
        /// becomes a false result with its message appended. The finally block ensures logMessage
        /// always holds the full trace, even after a failure.
        /// </summary>
        public bool CheckForceStartTimeCriteria(DateTime now, out string logMessage)
        {
            bool bStart = false;

            StringBuilder sb = new StringBuilder();
            logMessage = string.Empty;

            try
            {
                sb.AppendFormat("ST [{0}] \r\n", this.Name);
                sb.AppendLine();

                bStart = this.DoForceStartTimeCriteria(now, sb);
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
                sb.AppendLine();
                bStart = false;
            }
            finally
            {
                logMessage = sb.ToString();
            }

            return bStart;
        }

        /// <summary>
        /// Returns true when the start date has been reached and, if requested, the start hour and
        /// minute. A set HasPersistedTaskLogger flag is used up here: it is cleared and true is
        /// returned once, so the next call goes through the normal checks.
        /// </summary>
        public bool CheckStartCriteria(DateTime now, bool enforceHour, bool enforceMinute)
        {
            bool bStart = true;

            if (this.ScheduledTaskLogger.HasPersistedTaskLogger)
            {
                this.ScheduledTaskLogger.HasPersistedTaskLogger = false;
                return true;
            }

            System.TimeSpan diff = new System.TimeSpan();

            // StartingOn set to MinValue means there is no start date. Only the date parts of the
            // current time and of StartingOn are compared, so the task may start on its start day.
            if (this.StartingOn != System.DateTime.MinValue)
            {
                System.DateTime dtNow = System.DateTime.Now;

                diff = dtNow.Date - m_startingOn.Date;

                if (diff.TotalDays < 0)
                {
                    bStart = false;
                }
            }

            // The hour check rejects only earlier hours, so any later hour passes. With a 09:30
            // start, a time of 08:59 fails and 10:05 passes.
            if (bStart && enforceHour)
            {
                if (now.Hour < this.StartingAt.Hour)
                {
                    bStart = false;
                }
            }

            // Minutes are compared only within the start hour. With enforceMinute alone and a
            // 09:30 start, 09:10 fails but 08:50 passes, because its hour differs.
            if (bStart && enforceMinute)
            {
                if (now.Hour == this.StartingAt.Hour)
                {
                    if (now.Minute < this.StartingAt.Minute)
                    {
                        bStart = false;
                    }
                }
            }

            return bStart;
        }

        /// <summary>
        /// Returns the task name so list controls display the name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        #region Accessors
        public string WebServiceProfile
        {
            get
            {
                return m_webServiceProfile;
            }
            set
            {
                m_webServiceProfile = value;
            }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Query
        {
            get { return m_query; }
            set { m_query = value; }
        }

        public string Notes
        {
            get { return m_notes; } 
            set { m_notes = value; }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public DateTime StartingAt
        {
            get { return m_startingAt; }
            set { m_startingAt = value; }
        }

        public DateTime StartingOn
        {
            get { return m_startingOn; }
            set { m_startingOn = value; }
        }

        public int RunEvery
        {
            get { return m_runEvery; }
            set { m_runEvery = value; }
        }

        public RunUnits RunTimeUnit
        {
            get { return m_runTimeUnit; }
            set { m_runTimeUnit = value; }
        }

        /// <summary>
        /// The setter replaces the list without touching the logger's ActionLogs, so loggers for
        /// the old actions stay until they are removed.
        /// </summary>
        public ArrayList Actions
        {
            get { return m_actions; }
            set { m_actions = value; }
        }

        /// <summary>
        /// Read-only; only the form-bound constructor sets it.
        /// </summary>
        public Form ParentControl
        {
            get { return m_parentControl; }
        }

        /// <summary>
        /// Stored and returned as given; nothing in this class reads it when deciding to run.
        /// </summary>
        public int SendMailTo
        {
            set { m_sendMailTo = value; }
            get { return m_sendMailTo; }
        }

        public int AggregateEmails
        {
            get { return m_aggregateEmails; } 
            set { m_aggregateEmails = value; }
        }

        public bool ForceStartTime
        {
            set { m_forceStartTime = value; }
            get { return m_forceStartTime; }
        }

        /// <summary>
        /// Replacing the logger also replaces LastRanAt, NextRunDate and the ActionLogs that
        /// AddAction and RemoveAction update.
        /// </summary>
        public ScheduledTaskLogger ScheduledTaskLogger
        {
            get { return m_stLogger; }
            set { m_stLogger = value; }
        }

        /// <summary>
        /// Kept separate from the webhook actions; the validity checks above use each
        /// ActionWebhook's own IsWebHookUrlValid, not this value.
        /// </summary>
        public string WebHookUrl
        {
            get { return m_webHookUrl; }
            set { m_webHookUrl = value; }
        }

        #endregion
    }
}
